/*
 * Runs real fights through the host's mouse, key and click commands and checks deploying, turn
 * order, action panels, launching, bombs, boxes and damage. The Fight base sets up every fight the
 * same way: a new game, the given props in the bag, a Sailor and a Cook marked to fight, and a
 * Ghost who stays home. It then walks into the first available enemy room and presses btn_start.
 * Deploy and Launch wrap the command sequences for placing a fighter and for the ready, drag and
 * release of a launch, and both end with waits long enough for the round to settle. Each turn
 * starts with 3 action points, and here a deploy, a launch, a bomb or a box each costs one unless
 * a test changes costPoint, so the order of calls decides when the turn passes.
 */
using System.Linq;
using FishTools.EasyUI;
using UnityEngine;
using Xunit;

// Setting up a fight, deploying, turns, the action panel, launching, damage.
/// <summary>A fight with two fighters of the crew against the enemy roster.</summary>
public abstract class Fight : Play
{
    /// <summary>
    /// The player's round is rounds[0] and the enemy's is rounds[1], which matches the round names
    /// LoadFightMakesBothRounds checks.
    /// </summary>
    protected static Round Player => MG.fight_chunk.rounds[0];
    protected static Round Enemy => MG.fight_chunk.rounds[1];
    /// <summary>
    /// Throughout these tests Fighter(0) is taken as the first deployed fighter and Fighter(1) as
    /// the second.
    /// </summary>
    protected static CharacterEntity Fighter(int n) => Object.FindObjectsOfType<CharacterEntity>()[n];
    protected static string Turn => MG.fight_chunk.turnText.text;

    /// <summary>A fight with two fighters (a Sailor and a Cook), a crew member who stays home, and these props.</summary>
    protected void StartFight(params (PropType type, int count)[] props)
    {
        NewGame();
        foreach (var (type, count) in props) MG.道具仓库.AddProp(type, count);
        foreach (var type in new[] { CharacterType.Sailor, CharacterType.Cook, CharacterType.Ghost })
        {
            var d = CharacterRule.Get_Random_Character(type);
            // Only the Ghost stays out of the fight, so the player's preview holds just the Sailor
            // and the Cook.
            d.isFight = type != CharacterType.Ghost;
            MG.角色仓库.Hire(d);
        }
        // Opens the first available enemy room. btn_start then begins the fight on the player's
        // turn.
        Walk<R_Enemy>();
        Do("click btn_start");
    }

    /// <summary>Places the fighter of a preview slot on the ground at x, then waits until the round goes on.</summary>
    protected string Deploy(int slot, float x) => Do($"click 出战槽#{slot}", $"mouse {x} 2", "down 0", "up 0", "wait 3");

    /// <summary>Readies a fighter from its action panel, then drags from it by (dx, dy) and lets go.</summary>
    protected void Launch(CharacterEntity e, float dx, float dy)
    {
        // The drag starts from where the fighter stands, read before any clicking.
        var p = e.transform.position;
        // The first click opens the action panel and btn_move readies the fighter. The second
        // click on the fighter grabs it for the drag.
        Click(e);
        Do("click btn_move");
        Click(e);
        // The 4 s wait lets the launched fighter come to rest; when that launch spent the last
        // point, the turn has passed by then.
        Do($"mouse {p.x} {p.y}", "down 0", $"mouse {p.x + dx} {p.y + dy}", "wait 0.1", "up 0", "wait 4");
    }

}

public class FightTests : Fight
{
    [Fact]
    public void LoadFightMakesBothRoundsWithTheirPanelsAndStartsThePlayer()
    {
        StartFight();
        // The rounds are named after their sides, in player-then-enemy order.
        Assert.Equal(new[] { "回合_Player", "回合_Enemy" }, MG.fight_chunk.rounds.Select(r => r.name));
        var mine = Get<Inventory_Character>("出战预览_Player").Items.Select(i => i.data.type);
        Assert.Equal(new[] { CharacterType.Sailor, CharacterType.Cook }, mine);
        // The enemy preview holds the enemy inventory's data items in the same order.
        Assert.Equal(MG.敌人角色仓库._data.items, Get<Inventory_Character>("出战预览_Enemy").Items.Select(i => i.data));
        // Round 1 opens on the player with 3 action points.
        Assert.Equal("回合: 1\n当前: 回合_Player\n行动点:3", Turn);
        var screen = Do("show");
        // The show listing has four preview slot buttons enabled and four turned off.
        Assert.Equal(4, screen.Split('\n').Count(l => l.Trim() == "出战槽 (0, 0) [button]"));
        Assert.Equal(4, screen.Split('\n').Count(l => l.Trim() == "出战槽 (0, 0) [button: off]"));
    }

    [Fact]
    public void DeployingPlacesOnFreeGroundOnlyAndSpendsTheCost()
    {
        StartFight();
        // Starts placing the Sailor and moves the mouse out over x 12.
        Do("click 出战槽#1", "mouse 12 2", "wait 0.1");
        var preview = Find("preview_Entity_Sailor").transform;
        Do("mouse -3 3", "wait 0.1");
        // The preview sits on the ground at y 0.5 whatever the mouse height, here 3.
        Assert.Equal(new Vector3(-3, 0.5f), preview.position);
        // A right click cancels the placement and removes the preview.
        Do("down 1", "up 1");
        Assert.Null(Find("preview_Entity_Sailor"));
        Do("click 出战槽#1", "mouse 12 2", "down 0", "up 0", "wait 0.1"); // nothing below: over the water
        Assert.Empty(Object.FindObjectsOfType<CharacterEntity>());
        Assert.NotNull(Find("preview_Entity_Sailor")); // still placing
        Assert.All(Object.FindObjectsOfType<LineRenderer>(), l => Assert.Equal(-28, l.positions[1].y, 1)); // guide lines straight down
        // A failed placement spends nothing.
        Assert.Equal(3, Player.remain_point);
        // The 0.3 s wait gives the camera time to start following and zooming in on the placed
        // fighter.
        Do("mouse -3 2", "down 0", "up 0", "wait 0.3");
        var sailor = Fighter(0);
        Assert.Same(sailor.transform, MG.Camera_Control.vcamera.Follow); // zooming in on it
        Assert.InRange(Camera.main.orthographicSize, 3, 4.5f);
        Assert.Equal(new Vector3(-3, 0.5f), sailor.transform.position);
        // A placed fighter becomes a child of its round's object, and the used preview slot locks.
        Assert.Same(Player.transform, sailor.transform.parent);
        Assert.True(Get<Inventory_Character>("出战预览_Player").Slots[0].IsLocked);
        // One point is spent for the Sailor's cost of 1, the Cost shown on its page.
        Assert.Equal(2, Player.remain_point);
        Do("wait 2", "key Alpha2", "mouse -3 3", "down 0", "up 0", "wait 0.1"); // on top of the Sailor
        Assert.Single(Object.FindObjectsOfType<CharacterEntity>());
        // Placing on top of a fighter is refused and costs nothing.
        Assert.Equal(2, Player.remain_point);
        Do("click 出战槽#1", "wait 0.2"); // a locked slot, while the Cook is being placed
        Assert.Same(sailor.transform, MG.Camera_Control.vcamera.Follow);
        // Space drops the camera's follow target.
        Do("key Space");
        Assert.Null(MG.Camera_Control.vcamera.Follow);
        // The free ground at x 1 takes the Cook, which becomes Fighter(1).
        Do("mouse 1 2", "down 0", "up 0", "wait 0.1");
        Assert.Equal((CharacterType.Sailor, CharacterType.Cook), (sailor.data.type, Fighter(1).data.type));
        Assert.True(Get<Inventory_Character>("出战预览_Player").Slots[1].IsLocked);
    }

    [Fact]
    public void RoundsTakeTurnsWhenTheirPointsAreSpent()
    {
        StartFight();
        // After Deploy's 3 s wait the camera follows nothing, and the player's round waits for
        // input instead of running.
        Deploy(1, -4);
        Assert.Null(MG.Camera_Control.vcamera.Follow);
        Assert.True(Player.isActive && !Player.isRunning);
        Deploy(2, -2);
        Assert.True(Player.isActive);
        // This launch spends the third point (two deploys plus this launch), which passes the turn
        // to the enemy.
        Launch(Fighter(0), -1, -1);
        Assert.False(Player.isActive);
        Assert.True(Enemy.isActive);
        Assert.Equal("回合: 1\n当前: 回合_Enemy\n行动点:3", Turn);
        // Only the active side's preview can be used.
        Assert.False(Get<CanvasGroup>("出战预览_Player").interactable);
        Assert.True(Get<CanvasGroup>("出战预览_Enemy").interactable);
        // The enemy's preview slots are numbered after the player's four, so here they are 5 and
        // 6.
        Deploy(5, 4);
        Deploy(6, 6);
        // Fighter(2) is the first enemy fighter placed. Its launch ends the enemy turn, and round
        // 2 opens on the player with 3 points again.
        Launch(Fighter(2), 1, -1);
        Assert.Equal("回合: 2\n当前: 回合_Player\n行动点:3", Turn);
    }
}

public class ActionTests : Fight
{
    [Fact]
    public void ClickingAFighterOpensItsActionPanelThatFollowsIt()
    {
        StartFight();
        Deploy(1, -3);
        var sailor = Fighter(0);
        Click(sailor);
        // The action panel is found by the fighter's BagID.
        var panel = Find(sailor.BagID);
        Assert.NotNull(panel.GetComponent<ActionControl>());
        // A push moves the fighter, and 0.3 s later the panel stands at its new position.
        sailor.TakeImpact(new Vector2(2, 3));
        Do("wait 0.3");
        Assert.Equal(sailor.transform.position, panel.transform.position);
        // Readying a move closes the panel.
        Do("click btn_move");
        Assert.Null(Find(sailor.BagID));
        // A right click cancels the ready, then the Cook is placed at x 2. The Sailor is clicked
        // within 0.1 s, before that deploy has finished.
        Do("down 1", "up 1", "click 出战槽#2", "mouse 2 2", "down 0", "up 0", "wait 0.1");
        Click(sailor); // not while an action runs
        Assert.Null(Find(sailor.BagID));
    }

    [Fact]
    public void AReadiedFighterIsLaunchedAlongTheDragAndSpendsItsCost()
    {
        StartFight();
        Deploy(1, -3);
        var sailor = Fighter(0);
        Click(sailor);
        Do("click btn_move");
        Assert.Equal(2, Object.FindObjectsOfType<LineRenderer>().Length); // the curve and the circle
        // A right click cancels the ready without spending a point, and fighters may open their
        // panels again.
        Do("mouse -3 0.5", "down 1", "up 1");
        Assert.Empty(Object.FindObjectsOfType<LineRenderer>());
        Assert.Equal(2, Player.remain_point);
        Assert.True(CharacterEntity.canOpenBag);
        Click(sailor);
        Do("click btn_move");
        Click(sailor);
        // The drag goes down and left, from (-3, 0.5) to (-4, -0.5), which aims the other way, so
        // the 31-point curve rises to the right.
        Do("down 0", "mouse -4 -0.5", "wait 0.1");
        var curve = Object.FindObjectsOfType<LineRenderer>().First(l => l.positionCount == 31);
        Assert.True(curve.positions[2].x > -3 && curve.positions[2].y > 0.5f); // up and right
        Do("up 0", "wait 0.1");
        // Release launches along that aim and spends a point: 3 − 1 deploy − 1 launch = 1.
        Assert.True(sailor.GetComponent<Rigidbody2D>().velocity.x > 0 && sailor.GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.Equal(1, Player.remain_point);
        Do("wait 3");
        // After 3 s the fighter has come down on the ground to the right at y 0.5, and its action
        // is over.
        Assert.True(sailor.transform.position.x > -1);
        Assert.Equal(0.5f, sailor.transform.position.y, 3);
        Assert.False(sailor.GetComponent<BulletObj>().IsAction);
        // With costPoint at 2 and 1 point left, btn_move no longer readies the fighter.
        sailor.GetComponent<BulletObj>().costPoint = 2;
        Click(sailor);
        Do("click btn_move");
        Assert.False(sailor.GetComponent<BulletObj>().isReady);
    }

    [Fact]
    public void DamageShrinksTheHealthBarThatFollowsTheFighter()
    {
        StartFight();
        Deploy(1, -3);
        var sailor = Fighter(0);
        // 5 damage from 20 leaves 15, so the bar's x scale is 15 / 20 = 0.75.
        sailor.TakeDamage(5);
        Do("wait 0.6");
        Assert.Equal(15, sailor.data.curhp);
        Assert.Equal(0.75f, sailor.healthBar.healthbar.transform.localScale.x, 3);
        sailor.TakeImpact(new Vector2(3, 3));
        Do("wait 0.5");
        Assert.True(sailor.transform.position.x > -2);
        // The bar keeps its offset from the fighter after the push.
        Assert.Equal(sailor.transform.position + sailor.healthBar.offset, sailor.healthBar.transform.position);
    }
}

public class BombTests : Fight
{
    static Inventory_Prop Bag => MG.道具仓库;
    static BlockObj[] Boxes => Object.FindObjectsOfType<BlockObj>();

    /// <summary>
    /// Deploys the Sailor at x -4 and, with two fighters, the Cook at x 4. That leaves 2 or 1 of
    /// the 3 points.
    /// </summary>
    void StartFightWithProps(int fighters)
    {
        StartFight((PropType.bomb, 2), (PropType.box_1, 3), (PropType.banana, 1));
        if (fighters > 0) Deploy(1, -4);
        if (fighters > 1) Deploy(2, 4);
    }

    /// <summary>Readies the bomb from the Sailor's action panel, then drags from it by (dx, dy) and lets go.</summary>
    void Throw(float dx, float dy)
    {
        Click(Fighter(0));
        // Slot 1 of the action panel is the bomb, and clicking it makes one BombTrigger. Clicking
        // that trigger grabs it for the drag.
        Do("click 行动道具槽#1");
        var bomb = Object.FindObjectsOfType<BombTrigger>().Single();
        var p = bomb.transform.position;
        Click(bomb);
        // Unlike Launch, nothing waits after the release, so each caller waits for its own timing.
        Do($"mouse {p.x} {p.y}", "down 0", $"mouse {p.x + dx} {p.y + dy}", "wait 0.1", "up 0");
    }

    [Fact]
    public void ABombThrownFromTheActionPanelExplodesWhereItLands()
    {
        StartFightWithProps(2);
        // costPoint is changed on the prefab's BulletObj, so it applies to the next bomb the panel
        // makes.
        var bullet = Bag.path.GetEntityPrefab(PropType.bomb).GetComponent<BulletObj>();
        bullet.costPoint = 2;
        Click(Fighter(0));
        var listed = Find(Fighter(0).BagID).GetComponentInChildren<Inventory_Prop>().Items.Select(i => (i.data.type, i.data.Count));
        // The panel lists only the bomb and box_1, not the banana that is also in the bag.
        Assert.Equal(new[] { (PropType.bomb, 2), (PropType.box_1, 3) }, listed);
        Do("click 行动道具槽#1"); // more than the last point: no bomb is readied, none is left behind
        Assert.Empty(Object.FindObjectsOfType<BombTrigger>());
        bullet.costPoint = 1;
        // With cost 1 the bomb is readied and thrown by a short drag down and left.
        Throw(-0.3f, -0.3f);
        Do("wait 0.3");
        var blast = Object.FindObjectsOfType<BombEffect>().Single();
        Assert.InRange(blast.transform.position.x, -4, -2.5f);
        Assert.Equal(0.25f, blast.transform.position.y, 2);
        // The Sailor, next to the blast, loses 2 of its 20 health, while the Cook at x 4 is out of
        // reach.
        Assert.Equal(18, Fighter(0).data.curhp);
        Assert.True(Fighter(0).GetComponent<Rigidbody2D>().velocity.x < 0); // away from the blast
        Assert.Equal(Fighter(1).data.maxhp, Fighter(1).data.curhp);
        // The throw used one of the 2 bombs.
        Assert.Equal(1, Bag.FindItemByType<PropItem>(PropType.bomb).data.Count);
        // The round stays running while the blast and its pushes play out.
        Assert.True(Player.isRunning);
        Do("wait 0.5");
        Assert.Empty(Object.FindObjectsOfType<BombEffect>());
        Assert.False(Enemy.isActive);
        Do("wait 2");
        Assert.True(Enemy.isActive); // a second after all settled: the bomb spent the last point
        Do("click btn_leave", "wait 0.1");
        Assert.Equal("1", Text("道具槽(Clone)#1")); // the bag, back on the map
    }

    [Fact]
    public void ABombInTheWaterExplodesTwoSecondsLater()
    {
        StartFightWithProps(1);
        // Moving the Sailor to x 9 makes the throw land beyond x 10, in the water.
        Fighter(0).transform.position = new Vector3(9, 0.5f);
        Do("wait 0.1");
        Throw(-1, -1);
        Do("wait 1.5");
        var bomb = Object.FindObjectsOfType<BombTrigger>().Single();
        // A bomb in the water is delayed instead of exploding on contact.
        Assert.True(bomb.isDelayed && bomb.transform.position.x > 10);
        Do("wait 1");
        Assert.Empty(Object.FindObjectsOfType<BombEffect>()); // in the water since about 0.9 s
        Do("wait 0.6");
        // It goes off between 2.5 s and 3.1 s after the throw, about 2 s after it reached the
        // water at 0.9 s.
        Assert.Single(Object.FindObjectsOfType<BombEffect>());
    }

    [Fact]
    public void BoxesArePlacedOneAPointUntilThePointsRunOut()
    {
        StartFightWithProps(1);
        Click(Fighter(0));
        // Slot 2 of the action panel is box_1, and its preview follows the mouse.
        Do("click 行动道具槽#2", "mouse 0 3", "wait 0.1");
        Assert.NotNull(Find("preview_box_1"));
        Do("down 0", "up 0", "wait 2.5");
        // 3 − 1 deploy − 1 box leaves 1 point, and box placement stays on for the next box.
        Assert.Equal(1, Player.remain_point);
        Do("mouse 2 3", "wait 0.1", "down 0", "up 0");
        // Both boxes sit on the ground at y 0.5, below the two mouse positions.
        Assert.Equal(new[] { new Vector3(0, 0.5f), new Vector3(2, 0.5f) }, Boxes.Select(b => b.transform.position));
        Assert.Equal(0, Player.remain_point);
        Assert.Equal(1, Bag.FindItemByType<PropItem>(PropType.box_1).data.Count);
        // With no points left, the box preview is removed.
        Assert.Null(Find("preview_box_1"));
    }

    [Fact]
    public void ACancelledPlacementLeavesNothingBehindForTheNext()
    {
        StartFightWithProps(1);
        // Starts placing the Cook, then cancels it with a right click before any box is used.
        Do("click 出战槽#2", "mouse -2 2", "wait 0.1", "down 1", "up 1");
        Click(Fighter(0));
        Do("click 行动道具槽#2", "mouse 0 3", "wait 0.1", "down 0", "up 0", "wait 2.5");
        Assert.DoesNotContain("Exception", Log);
        // The box cost one point and one of the 3 boxes, and the cancelled preview raised no
        // exception.
        Assert.Equal((1, 2), (Player.remain_point, Bag.FindItemByType<PropItem>(PropType.box_1).data.Count));
        Do("down 1", "up 1", "click 出战槽#2", "mouse -2 2", "down 0", "up 0", "wait 0.1");
        // The Cook is then placed with the last point, while the box count and the single box stay
        // as they were.
        Assert.Equal((0, 2), (Player.remain_point, Bag.FindItemByType<PropItem>(PropType.box_1).data.Count));
        Assert.Single(Boxes);
    }

    [Fact]
    public void ABlastHurtsAndPushesWhatIsInItsRadiusAwayFromIt()
    {
        StartFightWithProps(0);
        var prefab = MG.道具仓库.path.GetEntityPrefab(PropType.box_1);
        // The boxes at x -1 and x 1 lie next to a bomb at x 0, and the one at x 3.5 is out of its
        // reach.
        foreach (var x in new[] { -1f, 1f, 3.5f }) Object.Instantiate(prefab, new Vector3(x, 0.5f), Quaternion.identity);
        var bomb = Object.Instantiate(MG.道具仓库.path.GetEntityPrefab(PropType.bomb), new Vector3(0, 0.25f), Quaternion.identity);
        Do("wait 0.1");
        // Trigger sets the bomb off directly, with no throw and no turn.
        bomb.GetComponent<BombTrigger>().Trigger();
        Do("wait 0.02");
        var (left, right, far) = (Boxes[0], Boxes[1], Boxes[2]);
        // The two near boxes drop from 4 health to 2, while the far one keeps 4.
        Assert.Equal((2f, 2f, 4f), (left.health.field, right.health.field, far.health.field));
        var (l, r) = (left.GetComponent<Rigidbody2D>().velocity, right.GetComponent<Rigidbody2D>().velocity);
        Assert.True(l.x < 0 && l.y > 0 && r.x > 0 && r.y > 0);
        Assert.Equal(Vector2.zero, far.GetComponent<Rigidbody2D>().velocity);
        Do("wait 0.6");
        // The bar shows 2 of 4 health as an x scale of 0.5.
        Assert.Equal(0.5f, left.healthbar.transform.localScale.x, 3);
        Assert.True(left.transform.position.x < -1);
        // A second bomb at the left box brings it to 0 health. Unity's bool check on a destroyed
        // object then reads false.
        bomb = Object.Instantiate(MG.道具仓库.path.GetEntityPrefab(PropType.bomb), left.transform.position, Quaternion.identity);
        bomb.GetComponent<BombTrigger>().Trigger();
        Do("wait 1");
        Assert.False(left);
    }
}
