/*
 * Fires a one-shot failure sequence a fixed delay after the scene starts. When the delay ends,
 * every listed bolt unscrews, every listed fuse breaks, the monster spawns through its MonsterAI,
 * and the ambient light goes black. Null list entries and a missing monster are skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoltTimedEvent : MonoBehaviour
{
    [Header("Настройки времени")]
    public float delaySeconds = 20f;

    [Header("Список объектов для поломки")]
    public List<BoltLogic> boltsToDrop = new List<BoltLogic>();
    public List<BrokenFuse> fusesToBreak = new List<BrokenFuse>();
    
    public GameObject monster;

    void Start()
    {
        StartCoroutine(StartEventAfterDelay());
    }

    IEnumerator StartEventAfterDelay()
    {
        Debug.Log($"Событие начнется через {delaySeconds} секунд...");
        yield return new WaitForSeconds(delaySeconds);
        
        Debug.Log("БАХ! Произошла авария!");

        foreach (var bolt in boltsToDrop)
        {
            // Bolts are unscrewed directly, so GameManager's active and fallen bolt lists do not
            // change here.
            if (bolt != null) bolt.TriggerUnscrew();
        }

        foreach (var fuse in fusesToBreak)
        {
            if (fuse != null) fuse.Break();
        }

        if (monster != null)
        {
            MonsterAI aiScript = monster.GetComponent<MonsterAI>();
            if (aiScript != null) aiScript.SpawnMonster();
        }

        RenderSettings.ambientLight = Color.black;
    }
}
