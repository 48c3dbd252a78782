// Replacement of the FishTools graph tools (seeded level map and walks), written from Sealegend's callers.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FishTools.Graph
{
    public class NodeUI : MonoBehaviour
    {
        public int NID;
    }

    public interface IWalkedEvent
    {
        void OnStartWalk();
        void OnEndWalk();
        WalkSimulator simulator { get; set; }
        bool isAvailable { get; set; }
    }

    public static class Graph
    {
        public static List<int> Next(DictionarySer<int, List<int>> connections, int nid) =>
            connections.TryGetValue(nid, out var next) ? new List<int>(next) : new List<int>();
    }

    public class GraphUI : MonoBehaviour
    {
        public DictionarySer<int, NodeUI> nodes = new();
        public DictionarySer<int, List<int>> temp_connections = new();
        public Transform content;

        internal Transform Content => content ? content : transform;

        public void AfterClear(Action action)
        {
            foreach (var n in nodes.Values)
                if (n) { n.transform.SetParent(null); Destroy(n.gameObject); }
            nodes.Clear();
            temp_connections.Clear();
            action();
        }
    }

    public class G_BoxLevel : MonoBehaviour
    {
        public int seed;
        public int levelCount;
        public List<List<NodeUI>> allNodes = new();

        public void GenerateFunc(Action done)
        {
            var rng = new System.Random(seed);
            var ui = GetComponent<GraphUI>();
            var links = ui.temp_connections;
            allNodes = new();
            int nid = 0;
            for (int l = 0; l < levelCount; l++)
            {
                var level = new List<NodeUI>();
                int count = rng.Next(2, 5);
                for (int i = 0; i < count; i++, nid++)
                {
                    var node = new GameObject("Node_" + nid, typeof(NodeUI), typeof(Button), typeof(Image)).GetComponent<NodeUI>();
                    node.transform.SetParent(ui.Content, false);
                    node.transform.localPosition = new Vector3(l * 2, i * 1.5f - (count - 1) * 0.75f, 0);
                    node.NID = nid;
                    node.GetComponent<Button>().interactable = false;
                    ui.nodes[nid] = node;
                    level.Add(node);
                }
                if (l > 0)
                {
                    var prev = allNodes[l - 1];
                    void Link(NodeUI a, NodeUI b)
                    {
                        if (!links.TryGetValue(a.NID, out var next)) links[a.NID] = next = new List<int>();
                        if (!next.Contains(b.NID)) next.Add(b.NID);
                    }
                    foreach (var a in prev) Link(a, level[rng.Next(level.Count)]);
                    foreach (var b in level)
                        if (!prev.Exists(a => links[a.NID].Contains(b.NID))) Link(prev[rng.Next(prev.Count)], b);
                }
                allNodes.Add(level);
            }
            done();
        }
    }

    public class WalkSimulator : MonoBehaviour
    {
        public List<int> visited_list = new();
        NodeUI walking;

        GraphUI UI => GetComponent<GraphUI>();
        IWalkedEvent Room(int nid) => UI.nodes[nid].GetComponent<IWalkedEvent>();

        public void Init(List<int> available, List<int> visited)
        {
            visited_list = new List<int>(visited);
            foreach (var nid in UI.nodes.Keys)
                if (Room(nid) is IWalkedEvent room) { room.simulator = this; room.isAvailable = available.Contains(nid); }
        }

        public void StartWalk(NodeUI node)
        {
            walking = node;
            foreach (var nid in UI.nodes.Keys)
                if (Room(nid) is IWalkedEvent room) room.isAvailable = false;
            node.GetComponent<IWalkedEvent>().OnStartWalk();
        }

        public void EndWalk()
        {
            if (!walking) return;
            walking.GetComponent<IWalkedEvent>().OnEndWalk();
            visited_list.Add(walking.NID);
            foreach (var nid in Graph.Next(UI.temp_connections, walking.NID))
                if (Room(nid) is IWalkedEvent room) room.isAvailable = true;
            walking = null;
        }
    }
}
