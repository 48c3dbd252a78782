/*
 * Switches to the fight chunk when a collider tagged Player enters this trigger.
 */
using FishTools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class TriggerFight : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "Player")
        {
            MG.Chunk_Control.To_FightChunk();
        }
    }
}
