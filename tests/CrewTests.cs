/*
 * Drives the crew inventory, the prop bag and the character rules through the running game, then
 * checks what they hold and what their panels show. Hire puts random characters of the given types
 * into the crew, and the UI checks then click slots and buttons by name and read texts back. The
 * save check writes slot 0 and restarts the host on the same data folder, so the crew and bag it
 * reads afterwards come from the file.
 */
using System.Linq;
using Xunit;

// The crew, the prop bag and the character rules.
public class CrewTests : Play
{
    static Inventory_Character Crew => MG.角色仓库;
    static Inventory_Prop Bag => MG.道具仓库;

    /// <summary>
    /// Each type goes through Crew.Hire in the order given, so the first type lands in slot 1. The
    /// short wait lets frames pass before slots or texts are read.
    /// </summary>
    void Hire(params CharacterType[] types)
    {
        foreach (var t in types) Crew.Hire(CharacterRule.Get_Random_Character(t));
        Do("wait 0.02");
    }

    [Fact]
    public void HiredCrewFillsTheFirstSlotsAndTheBookShowsPagesAndSendsThemToFight()
    {
        NewGame();
        Hire(CharacterType.Sailor, CharacterType.Cook, CharacterType.Ghost);
        Assert.Equal(new[] { true, true, true, false }, Crew.Slots.Take(4).Select(s => s.IItem != null));
        Do("click 角色槽(Clone)#1");
        var sailor = Crew.Items[0].data;
        Assert.Equal("Sailor " + sailor.customName, Text("Name"));
        Assert.Contains(sailor.customName, CharacterRule.Names);
        // The first page is the Sailor's: 20 of 20 health at level 0 with 1000 experience to the
        // next level, and page 1 of 3 because three were hired.
        Assert.Equal(("20 / 20", "等级[0]: 0 / 1000", "1", "5", "16", "2", "1 / 3"),
            (Text("HP"), Text("EXP"), Text("Cost"), Text("Attack"), Text("Power"), Text("Weight"), Text("Page")));
        Do("click btn_next");
        Assert.Equal("2 / 3", Text("Page"));
        // Two more steps from page 2 wrap past page 3 back to page 1, and btn_last from page 1
        // wraps back to page 3.
        Do("click btn_next", "click btn_next");
        Assert.Equal("1 / 3", Text("Page"));
        Do("click btn_last");
        Assert.Equal("3 / 3", Text("Page"));
        Assert.StartsWith("Ghost ", Text("Name"));
        Do("click btn_fight");
        Assert.Equal("取消出战", Text("btn_fight"));
        // btn_last now goes to page 2, the Cook. Three clicks toggle it on, off and on, so its
        // button ends with the same label as the Ghost's.
        Do("click btn_last", "click btn_fight", "click btn_fight", "click btn_fight");
        Assert.Equal("取消出战", Text("btn_fight"));
        var fighters = Crew.GetFightersData();
        // Only the Ghost and the Cook are fighting. Sorting by enum value makes the comparison
        // independent of slot order.
        Assert.Equal(new[] { CharacterType.Ghost, CharacterType.Cook }, fighters.items.Select(d => d.type).OrderByDescending(t => t));
        Assert.Equal(2, fighters.slot_count);
        Crew.Fire((CharacterItem)Crew.Items[1]);
        Do("wait 0.02");
        // Firing the Cook in slot 2 closes the gap, and the Ghost moves up behind the Sailor.
        Assert.Equal(new[] { CharacterType.Sailor, CharacterType.Ghost }, Crew.Items.Select(i => i.data.type));
    }

    [Fact]
    public void PropsStackAreRemovedSortedByTagAndShownWhenSelected()
    {
        NewGame();
        Bag.AddProp(PropType.bomb, 2);
        Bag.AddProp(PropType.bomb, 3);
        // A count of 0 adds no item, and the two bomb adds stack into one item of 5.
        Bag.AddProp(PropType.hotdog, 0);
        Bag.AddProp(PropType.banana, 1);
        Bag.AddProp(PropType.box_1, 4);
        Do("wait 0.02");
        Assert.Equal(new[] { (PropType.bomb, 5), (PropType.banana, 1), (PropType.box_1, 4) }, Bag.Items.Select(i => (i.data.type, i.data.Count)));
        Assert.Equal("5", Text("道具槽(Clone)#1"));
        // Banana is left out of the Fight-tagged list, and locking a slot drops its prop from that
        // list too.
        Assert.Equal(new[] { PropType.bomb, PropType.box_1 }, Bag.Get_Sorted_Data(PropTag.Fight).items.Select(d => d.type));
        Bag.Slots[0].IsLocked = true;
        Assert.Equal(new[] { PropType.box_1 }, Bag.Get_Sorted_Data(PropTag.Fight).items.Select(d => d.type));
        Do("click 道具槽(Clone)#2");
        Assert.Equal("香蕉", Text("Info"));
        // Slot 8 is empty, so selecting it clears the info text and disables both buttons.
        Do("click 道具槽(Clone)#8");
        Assert.Equal("", Text("Info"));
        Assert.False(Get<UnityEngine.UI.Button>("btn_use").interactable || Get<UnityEngine.UI.Button>("btn_remove").interactable);
        // RemoveProp without a count takes the whole stack of 5, which leaves banana and box_1.
        Bag.RemoveProp(PropType.bomb);
        Do("wait 0.02");
        Assert.Null(Bag.FindItemByType<PropItem>(PropType.bomb));
        Assert.Equal(2, Bag.Items.Count);
    }

    [Fact]
    public void CrewAndPropsComeBackFromTheSave()
    {
        NewGame();
        Hire(CharacterType.Sailor, CharacterType.Helm);
        var helm = Crew.Items[1].data;
        // Set before saving: fighting, 7 health, and 1500 experience, which reaches level 1.
        helm.isFight = true;
        helm.curhp = 7;
        helm.AddEXP(1500);
        Bag.AddProp(PropType.box_1, 3);
        Do("click btn_save");
        Host.Start(data);
        Do("click " + Named("btn_save0_"), "click btn_load", "wait 0.2");
        var back = Crew.Items[1].data;
        Assert.NotSame(helm, back);
        // The curhp of 7 is read back as 17 after AddEXP(1500) took it to level 1. Experience and
        // level survive the round trip through the file.
        Assert.Equal((CharacterType.Helm, helm.customName, 17, 25, 9, 15, true, 1500, 1),
            (back.type, back.customName, back.curhp, back.maxhp, back.attack, back.power, back.isFight, back.exp, back.LEVEL));
        Assert.Equal(CharacterType.Sailor, Crew.Items[0].data.type);
        Assert.Equal(new[] { (PropType.box_1, 3) }, Bag.Items.Select(i => (i.data.type, i.data.Count)));
    }

    [Fact]
    public void CharacterRulesGiveStatsPerTypeAndLevelsByExperience()
    {
        var ghost = CharacterRule.Get_Random_Character(CharacterType.Ghost);
        // A fresh Ghost has full health of 6 and weight 1.
        Assert.Equal((6, 6, 15, 10, 1f), (ghost.maxhp, ghost.curhp, ghost.attack, ghost.power, ghost.weight));
        var beast = CharacterRule.Get_Random_Character(CharacterType.MoonBeast);
        Assert.Equal((40, 0, 0, 3f), (beast.maxhp, beast.attack, beast.power, beast.weight));
        var d = CharacterRule.Get_Random_Character(CharacterType.Lookout);
        // 999 is one short of the 1000 threshold, so the character stays at level 0 with maxhp 10.
        d.AddEXP(999);
        Assert.Equal((0, 10, 1000), (d.LEVEL, d.maxhp, d.NextLevelEXP));
        // The 1000th point reaches level 1: maxhp 20, curhp filled to 20, and the next threshold
        // at 2000.
        d.AddEXP(1);
        Assert.Equal((1, 20, 20, 9, 13, 2000), (d.LEVEL, d.maxhp, d.curhp, d.attack, d.power, d.NextLevelEXP));
        // 6000 in total ends at level 4 with maxhp 30, where NextLevelEXP reads 0.
        d.AddEXP(5000);
        Assert.Equal((4, 30, 0), (d.LEVEL, d.maxhp, d.NextLevelEXP));
        // curhp is clamped to maxhp, so 99 reads back as 30.
        d.curhp = 99;
        Assert.Equal(30, d.curhp);
    }
}
