/*
 * Checks the sea map built from the save's seed, walking its rooms, the shop and fight rooms, the
 * ship and the camera by driving the running game with host commands. Layout turns the room graph
 * into a string of node id and room type for each room, so two maps compare as plain strings.
 * Reload restarts the host on the same data folder and loads save slot 0. When given a seed, it
 * first rewrites the quoted default seed in the save file, so the rebuilt map comes from the new
 * seed. The walking checks use the graph's connections to know which rooms become available after
 * a room is left.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FishTools.Graph;
using UnityEngine;
using Xunit;

// The sea map, walking, the shop, the chunks, the ship and the camera.
public class MapTests : Play
{
    static RoomManager RM => MG.room_manager;
    static string Layout() => string.Join(",", Rooms.Select(r => r.node.NID + ":" + r.GetType().Name));

    void Reload(string seed = null)
    {
        var path = Save.GetPath(MG.SAVE.datas.savename);
        // Only a seed stored as the quoted string "default" is swapped; a file without it loads
        // unchanged.
        if (seed != null) File.WriteAllText(path, File.ReadAllText(path).Replace("\"default\"", $"\"{seed}\""));
        Host.Start(data);
        Do("click " + Named("btn_save0_"), "click btn_load", "wait 0.2");
    }

    [Fact]
    public void TheMapComesFromTheSaveSeedWithTheFirstLevelAvailable()
    {
        NewGame();
        // The map has 7 levels, and only the first level's rooms start available and clickable.
        Assert.Equal(7, RM.boxLevel.allNodes.Count);
        var first = RM.boxLevel.allNodes[0].Select(n => n.NID).ToList();
        Assert.All(Rooms, r => Assert.Equal(first.Contains(r.node.NID), r.isAvailable && r.btn.interactable));
        Assert.Equal(RM.transform.parent.position, RM.graphUI.nodes[first[0]].transform.position); // scrolled to it
        Do("click btn_pause", "wait 0.3");
        Assert.True(RM.graphUI.nodes[first[0]].transform.localScale.x > 1.05f); // pulsing on unscaled time
        var layout = Layout();
        // Loading the same save rebuilds the same layout, while another seed gives a different
        // one.
        Reload();
        Assert.Equal(layout, Layout());
        Reload("another");
        Assert.NotEqual(layout, Layout());
    }

    [Fact]
    public void EveryRoomIsReachedFromTheFirstLevelAndEachJoinsTheNext()
    {
        NewGame();
        var levels = RM.boxLevel.allNodes;
        var reached = new HashSet<int>(levels[0].Select(n => n.NID));
        // Every node must lead only into the next level. Reached grows level by level from the
        // first, so at the end it holds every node reachable from the start.
        for (int l = 0; l + 1 < levels.Count; l++)
            foreach (var node in levels[l])
            {
                var next = Graph.Next(RM.graphUI.temp_connections, node.NID);
                Assert.NotEmpty(next);
                Assert.All(next, nid => Assert.Contains(levels[l + 1], n => n.NID == nid));
                if (reached.Contains(node.NID)) reached.UnionWith(next);
            }
        // All nodes of the graph must be reachable.
        Assert.Equal(RM.graphUI.nodes.Count, reached.Count);
    }

    [Fact]
    public void AShopRoomOpensTheShopAndLeavingItMakesItsNextRoomsAvailable()
    {
        NewGame();
        var shop = Walk<R_Shop>();
        // Inside the shop no room can be chosen.
        Assert.All(Rooms, r => Assert.False(r.isAvailable));
        Assert.NotNull(Find("回撤区域"));
        Assert.NotNull(Find("商店"));
        Do("click btn_back");
        Assert.Contains("离开商店", Log);
        Assert.Null(Find("回撤区域"));
        Assert.Equal(new[] { shop.node.NID }, RM.walkSimulator.visited_list);
        var next = Graph.Next(RM.graphUI.temp_connections, shop.node.NID);
        // After leaving, exactly the rooms joined to the shop are available.
        Assert.All(Rooms, r => Assert.Equal(next.Contains(r.node.NID), r.isAvailable));
    }

    [Fact]
    public void AnEnemyRoomOpensTheFightAndLeavingReturnsToTheMap()
    {
        NewGame();
        var enemy = Walk<R_Enemy>();
        Assert.Null(Find("MapPanel"));
        Assert.NotNull(Find("FightChunk"));
        Assert.NotNull(Find("CanvasFight"));
        Do("click btn_leave");
        Assert.NotNull(Find("MapPanel"));
        Assert.Null(Find("FightChunk"));
        Assert.Contains(enemy.node.NID, RM.walkSimulator.visited_list);
    }

    [Fact]
    public void WalkedRoomsAreSavedAndNewInitStartsAFreshMap()
    {
        NewGame();
        // Walk<Room> takes the first available room of any kind. Clicking both btn_back and
        // btn_leave leaves it whether it opened a shop or a fight.
        Walk<Room>();
        Do("click btn_back", "click btn_leave");
        Walk<Room>();
        Do("click btn_back", "click btn_leave", "click btn_save");
        var visited = RM.walkSimulator.visited_list.ToList();
        var available = Rooms.Where(r => r.isAvailable).Select(r => r.node.NID).ToList();
        // Two rooms were walked and saved.
        Assert.Equal(2, visited.Count);
        Reload();
        Assert.Equal(visited, RM.walkSimulator.visited_list);
        Assert.Equal(available, Rooms.Where(r => r.isAvailable).Select(r => r.node.NID));
        var layout = Layout();
        RM.NewInit(); // from RoomManager's mask_seed, which the loaded save set
        Do("wait 0.2");
        // NewInit clears the walk, keeps the seed's layout, and makes the first level available
        // again.
        Assert.Empty(RM.walkSimulator.visited_list);
        Assert.Equal(layout, Layout());
        Assert.All(RM.boxLevel.allNodes[0], n => Assert.True(n.GetComponent<Room>().isAvailable));
    }

    [Fact]
    public void TheShipSailsWithTheAxisAndMeetsAFight()
    {
        NewGame();
        Do("click btn_sea");
        var ship = Find("Ship").transform;
        Do("axis Horizontal 1", "wait 0.4");
        // Sailing right moves the ship and faces it right with a positive x scale, and sailing
        // left flips that scale.
        Assert.True(ship.position.x > 1 && ship.localScale.x > 0);
        Do("axis Horizontal -1", "wait 0.2");
        Assert.True(ship.localScale.x < 0);
        float x = ship.position.x;
        Do("click btn_pause", "wait 0.2");
        // While paused, the ship stays where it was.
        Assert.Equal(x, ship.position.x);
        Assert.Null(Find("FightChunk"));
        Do("click btn_resume", "axis Horizontal 1", "wait 2");
        // Sailing right for 2 s reaches a fight, which replaces the sea chunk.
        Assert.NotNull(Find("FightChunk"));
        Assert.Null(Find("SeaChunk"));
    }

    [Fact]
    public void TheCameraMovesInItsBoundsFocusesAndFollows()
    {
        NewGame();
        var cam = MG.Camera_Control;
        Do("axis Horizontal 1", "wait 1");
        // The camera pans with the axis and stops at the confiner's edge.
        Assert.True(Camera.main.transform.position.x > 4);
        Do("wait 3");
        Assert.InRange(cam.vcamera.transform.position.x, 11, 11.3f); // 20 - 16/9 * 5, the confiner's right edge
        Do("axis Horizontal 0");
        var ship = MG.sea_chunck.transform;
        cam.FollowFocus(new Focus { transform = ship });
        Do("wait 1.1");
        // Following a focus zooms to size 3, centred on the ship, within about 1.1 s.
        Assert.Equal(3, Camera.main.orthographicSize, 2);
        Assert.Equal(ship.position.x, Camera.main.transform.position.x, 2);
        cam.FollowFocus(null);
        Do("wait 0.4");
        // After the focus is cleared the zoom holds at 3 for a moment, then returns to 5.
        Assert.Equal(3, Camera.main.orthographicSize, 2);
        Do("wait 0.7");
        Assert.Equal(5, Camera.main.orthographicSize, 2);
        Assert.Null(cam.vcamera.Follow);
        // FollowMoveTo sets the follow target, and Space clears it.
        cam.FollowMoveTo(ship);
        Do("wait 0.3");
        Assert.Same(ship, cam.vcamera.Follow);
        Do("key Space");
        Assert.Null(cam.vcamera.Follow);
    }

    /// <summary>
    /// A minimal IRoundAction for FollowFocus: no running action, zero cost, and only a transform
    /// to follow.
    /// </summary>
    class Focus : IRoundAction
    {
        public bool IsAction => false;
        public Transform transform { get; set; }
        public int Cost => 0;
    }
}
