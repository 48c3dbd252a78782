/*
 * Builds and restores the room map. Init clears the graph, turns the text seed into an int, sets
 * the level count and generates the levels. The generation callback replaces every node's Room
 * with a shop or an enemy room chosen from that seed. It then works out the reachable nodes and
 * initialises the walk simulator with them and the visited path. After 0.1 seconds it scrolls to
 * the first reachable node. NewInit starts a fresh path from the inspector seed. DownLoad must run
 * before Init to restore saved DATA, and UpLoad captures the current seed, path and level count
 * for saving.
 */
using FishTools;
using FishTools.EasyUI;
using FishTools.Graph;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(GraphUI), typeof(G_BoxLevel), typeof(WalkSimulator))]
public class RoomManager : MonoBehaviour,IFastTag<RoomManager>
{
    [SerializeField]
    private GraphUI _graphUI;

    [SerializeField]
    private G_BoxLevel _boxLevel;

    [SerializeField]
    private WalkSimulator _walkSimulator;

    [SerializeField]
    private AutoScroll _scrollRect;

    /// <summary>
    /// This is the inspector seed used by NewInit. Init overwrites it with data._mask_seed.
    /// </summary>
    [SerializeField]
    private string mask_seed;

    public MAPG_Rule mapRule;

    public DATA data;

    public Sprite enemy_icon;
    public Sprite shop_icon;
    public UIConfig uiconfig;
    public string fid = "RM";
    public string FID => fid;
    public GraphUI graphUI => this.LazyGet(ref _graphUI);
    public G_BoxLevel boxLevel => this.LazyGet(ref _boxLevel);
    public WalkSimulator walkSimulator => this.LazyGet(ref _walkSimulator);

    public AutoScroll scrollRect => this.LazyGet(ref _scrollRect,1);


    /// <summary>
    /// The serializable save record holds the seed string, the visited node IDs and the level
    /// count.
    /// </summary>
    [System.Serializable]
    public class DATA
    {
        //关卡种子
        public string _mask_seed = "default";

        public int _level_sum = 7;

        public List<int> _visited_nids = new List<int>();

        public DATA()
        {
            
            _mask_seed = "default";
            _visited_nids = new List<int>();
            _level_sum = 7;
        }

        public DATA(string mask_seed, List<int> visited_nids ,int level_sum)
        {
            _mask_seed = mask_seed;
            // The list is copied, so later changes to the walked path do not alter this record.
            _visited_nids = new List<int>(visited_nids);
            _level_sum = level_sum;
        }
    }

    public int real_seed => boxLevel.seed;

    /// <summary>
    /// 把字符串种子转变为差不多能用的种子
    /// </summary>
    /// <param name="seed"></param>
    /// <returns></returns>
    private int StringToIntSeed(string seed)
    {
        // This is a polynomial hash where int overflow wraps around. For example, "ab" gives
        // 23*31+97 = 810, then 810*31+98 = 25208. An empty string gives 23.
        int hash = 23;

        foreach (char c in seed)
            hash = hash * 31 + c;

        return hash;
    }
    public void NewInit()
    {
        data._mask_seed = mask_seed;
        // Clearing the visited list makes Init start from the first level.
        data._visited_nids = new List<int>();

        Init();
    }

    public void Init()
    {
        graphUI.AfterClear(
            () =>
            {

                mask_seed = data._mask_seed;
                // The same seed string always yields the same generator seed, and so the same map.
                boxLevel.seed = StringToIntSeed(mask_seed);
                boxLevel.levelCount = data._level_sum;
                boxLevel.GenerateFunc(()=>
                {
                    // Room types are assigned before reachable nodes are computed and the walk
                    // starts.
                    ChangedRoomType(boxLevel.seed, graphUI.nodes,mapRule);

                    List<int> available_nids = new List<int>();
                    // With no visited nodes, every node of level 0 is reachable. Otherwise only
                    // the graph successors of the last visited node are reachable.
                    if(data._visited_nids.Count == 0)
                    {
                        foreach (var node in boxLevel.allNodes[0])
                        {
                            available_nids.Add(node.NID);
                        }
                    }
                    else
                    {
                        int last_id = data._visited_nids.Last();
                        available_nids = Graph.Next(graphUI.temp_connections, last_id);
                    }


                    walkSimulator.Init(available_nids, data._visited_nids);

                    FishTools.FMonitor.Create("首次加载动画", true).Delay(0.1f).OnComplete(() =>
                    {
                        GameObject obj = graphUI.nodes[available_nids[0]].gameObject;
                        scrollRect.Locate(obj);
                    });
                });
           });
    }


    public void DownLoad(DATA data)
    {
        this.data = data;
    }
    public DATA UpLoad()
    {/*上传节点走过的路*/
        return new DATA(mask_seed, walkSimulator.visited_list, boxLevel.levelCount);
    }
    public void ChangedRoomType(int seed, DictionarySer<int, NodeUI> nodes, MAPG_Rule mapRule)
    {
        // Reseeding here makes each node's room type depend only on the seed and the node
        // iteration order.
        Random.InitState(seed);
        foreach (NodeUI node in nodes.Values)
        {
            // Immediate destruction removes the old Room at once, so two Room components never sit
            // on a node together.
            DestroyImmediate(node.GetComponent<Room>());
            // Range(0, 100) returns 0 to 99, so values below 50 give a shop half of the time.
            if (Random.Range(0, 100) < 50)
            {
                var room = node.gameObject.AddComponent<R_Shop>();
                room.image.sprite = shop_icon;
                room.uiconfig = uiconfig;
            }
            else
            {
                var room= node.gameObject.AddComponent<R_Enemy>();
                room.image.sprite = enemy_icon;
            }
        }
    }

    public void End()
    {
        walkSimulator.EndWalk();
    }

}
