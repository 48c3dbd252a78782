/*
 * A map room that switches the view to the fight chunk when a walk into it starts.
 */
using UnityEngine;

public class R_Enemy:Room
{

    public int test;
    public void Gen_Enemy()
    {
        // Seeding with the map seed makes generated results repeat for the same seed.
        Random.InitState(seed);
    }

    public override void OnStartWalk()
    {
        MG.Chunk_Control.To_FightChunk() ;
    }

    public override void OnEndWalk()
    {
    }
}
