/*
 * A marker component that exposes FID "SeaChunk", the ID that MG.sea_chunck looks up.
 */
using FishTools;
using UnityEngine;

public class SeaChunk : MonoBehaviour,IFastTag<SeaChunk>
{
    public string fid = "SeaChunk";
    public string FID => fid;
}
