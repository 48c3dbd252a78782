/*
 * Tests drive the save menu with text commands sent through Do, then check the save files under
 * Saves and the UI objects that Find and Named locate by name. Some tests stay in the menu, while
 * others start a game with NewGame and inspect the loaded state. Together they cover listing,
 * opening, deleting, loading and writing saves, plus pause, cursor and quit.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The save menu, starting the game, saving, settings.
public class SaveMenuTests : Play
{
    [Fact]
    public void NewGameTwiceListsBothSavesAndSkipsABrokenFile()
    {
        Directory.CreateDirectory(Saves);
        File.WriteAllText(Path.Combine(Saves, "broken.json"), "{ not json");
        // Do answers each command it rejects with one "bad command" line, in the order given.
        Assert.Equal("bad command: key Nope\nbad command: wait\nbad command: down x\n", Do("key Nope", "wait", "down x"));
        Do("click btn_addnew", "click btn_addnew");
        // The save*.json pattern leaves out broken.json, and the name sort puts save0_ before
        // save1_, so the second new game gets the next number.
        var files = Directory.GetFiles(Saves, "save*.json").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToArray();
        Assert.Equal(2, files.Length);
        Assert.StartsWith("save0_", files[0]);
        Assert.StartsWith("save1_", files[1]);
        Assert.All(files, f => Assert.NotNull(Find("btn_" + f)));
        Assert.Null(Find("btn_broken"));
    }

    [Fact]
    public void ChoosingASaveOpensItsPanelAndDeleteRemovesIt()
    {
        Do("click btn_addnew");
        // Substring(4) drops the four-character "btn_" prefix, so "btn_save0_x" becomes the save
        // name "save0_x".
        var save = Named("btn_save0_").Substring(4);
        Do("click btn_" + save);
        Assert.Contains("存档：" + save, Do("show"));
        Do("click btn_delete");
        Assert.False(File.Exists(Path.Combine(Saves, save + ".json")));
        Assert.Null(Find("btn_" + save));
    }

    [Fact]
    public void LoadingAChosenSaveStartsTheGameWithIt()
    {
        NewGame();
        Assert.NotNull(Find("RM"));
        Assert.StartsWith("save0_", MG.SAVE.datas.savename);
        Assert.Equal(7, MG.room_manager.boxLevel.allNodes.Count);
    }

    [Fact]
    public void ADeletedSaveSendsTheGameBackToTheMenu()
    {
        Do("click btn_addnew");
        // The panel stays open after delete, so load is pressed on a save whose file is gone.
        Do("click " + Named("btn_save0_"), "click btn_delete", "click btn_load", "wait 0.2");
        Assert.Null(Find("RM"));
        Assert.NotNull(Find("SaveUI"));
        Assert.Null(Find("SaveOperation")); // the menu was built anew
        Do("click btn_addnew");
        // Single also proves the deleted file did not come back, so only the new save exists.
        Assert.NotNull(Find("btn_" + Path.GetFileNameWithoutExtension(Directory.GetFiles(Saves).Single())));
    }

    [Fact]
    public void SaveButtonWritesTheProgressThatLoadDataReadsBack()
    {
        NewGame();
        MG.道具仓库.AddProp(PropType.bomb, 2);
        MG.角色仓库.Hire(CharacterRule.Get_Random_Character(CharacterType.Cook));
        Do("click btn_save");
        var json = JObject.Parse(File.ReadAllText(Save.GetPath(MG.SAVE.datas.savename)));
        // These JSON keys are the ones LoadData must read back below.
        Assert.Equal(2, (int)json["propdata"]["items"][0]["Count"]);
        Assert.Equal((int)CharacterType.Cook, (int)json["characterdata"]["items"][0]["type"]);
        Assert.Equal("default", (string)json["map_info"]["_mask_seed"]);
        MG.SAVE.LoadData();
        Assert.Equal(2, MG.SAVE.datas.propdata.items[0].Count);
        Assert.Equal(CharacterType.Cook, MG.SAVE.datas.characterdata.items[0].type);
    }

    [Fact]
    public void PauseResumeCursorAndQuit()
    {
        var cursor = Resources.Load<Texture2D>(Scenes.Cursor);
        Assert.Same(cursor, Engine.cursor); // set by "GameStart"
        NewGame();
        Do("click btn_pause");
        Assert.Equal(0, Time.timeScale);
        Assert.False(Scenes.settings.playerControl);
        Do("click btn_resume");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Scenes.settings.playerControl);
        // The bad path must leave the earlier cursor in place.
        Scenes.settings.SetCursorByPath("no/such/cursor");
        Assert.Same(cursor, Engine.cursor);
        Do("click btn_quit");
        Assert.True(Engine.quit);
    }
}
