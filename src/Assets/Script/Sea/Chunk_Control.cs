/*
 * Switches the visible area. Each method sets both canvases and both chunk objects together. Sea
 * mode or fight mode shows one matching pair and closes the map panel. Close_AllChunk hides
 * everything and opens the map panel. The chunks and the panel are resolved through MG on each
 * access.
 */
using FishTools;
using FishTools.EasyUI;
using UnityEngine;

public class Chunk_Control : MonoBehaviour,IFastTag<Chunk_Control>
{
    public SeaChunk SC => MG.sea_chunck;
    public FightChunk FC => MG.fight_chunk;
    public LayerPanel MP => MG.mappanel;

    public Canvas canvas_sea;
    public Canvas canvas_fight;

    public string fid = "Chunk_Control";
    public string FID => fid;
    /// <summary>
    /// 切换到海域
    /// </summary>
    public void To_SeaChunk()
    {
        // Closing the map first means the sea view never appears under the map.
        MP.Close();

        canvas_sea.gameObject.SetActive(true);
        canvas_fight.gameObject.SetActive(false);
        FC.gameObject.SetActive(false);
        SC.gameObject.SetActive(true);
    }

    /// <summary>
    /// 切换到战斗
    /// </summary>
    public void To_FightChunk()
    {
        MP.Close();

        canvas_sea.gameObject.SetActive(false);
        canvas_fight.gameObject.SetActive(true);
        FC.gameObject.SetActive(true);
        SC.gameObject.SetActive(false);
    }

    public void Close_AllChunk()
    {
        // This is the only path that reopens the map, with both chunk views hidden.
        MP.Open();

        canvas_fight.gameObject.SetActive(false);
        canvas_sea.gameObject.SetActive(false);
        FC.gameObject.SetActive(false);
        SC.gameObject.SetActive(false);
    }
}
