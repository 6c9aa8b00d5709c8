/*
 * Tracks every CollectibleOrb in the scene and draws each one as a particle. It also loads and
 * saves which orbs are collected as a '0'/'1' string under "orbs" in the profile, indexed by orb
 * id. DisplayOrbs applies the save and emits each orb into the collected or collectible emitter.
 * It records the particle's index on the orb so CollectOrb can later move that particle out of
 * view. Orbs reach the manager through the static instance.
 */
using System;
using System.Collections;
using UnityEngine;

using Object = UnityEngine.Object;

[Serializable]
public class OrbManager : MonoBehaviour
{
    public float orbSize = 1;
    public float orbLife = 600;
    public ParticleEmitter collectedEmitter;
    public ParticleEmitter collectibleEmitter;

    public GameObject collectParticles;

    private CollectibleOrb[] orbs;
    public static OrbManager instance;

    public void Awake()
    {
        if (instance != null)
            Debug.Log("Error:  Already an instance of a manager. There can be only one.");
        instance = this;
    }

    public IEnumerator Start()
    {
        Messenger.instance.Listen("evvivan", this);
        // Waiting one frame lets every orb's Start set transformC, which DisplayOrbs reads.
        yield return null;
        orbs = (CollectibleOrb[]) FindObjectsOfType(typeof(CollectibleOrb));
        DisplayOrbs();
    }

    public void _EvvivanSaveProfile(MessageEvvivanSaveProfile msg)
    {
        msg.profile.SetString("orbs", SaveCollectedOrbs());

    }

    public void DisplayOrbs()
    {
        // A profile with no "orbs" entry yields an empty string, so every orb starts uncollected.
        string orbString = Evvivan.instance.profile.GetString("orbs", string.Empty);
        GetCollectedOrbs(orbString);
        int collectedOrbCounter = 0, collectibleOrbCounter = 0;
        foreach (CollectibleOrb orb in orbs)
        {
            if (orb.collected)
            {
                collectedEmitter.Emit(orb.transformC.position, Vector3.zero, orbSize, orbLife, Color.white);
                // Each emitter has its own counter. Orbs in the states [collected, uncollected,
                // collected] get particleIDs 0, 0 and 1.
                orb.particleID = collectedOrbCounter;
                collectedOrbCounter++;

            }
            else
            {
                collectibleEmitter.Emit(orb.transformC.position, Vector3.zero, orbSize, orbLife, Color.white);
                orb.particleID = collectibleOrbCounter;
                collectibleOrbCounter++;
            }
        }
    }
    public IEnumerator CollectOrb(CollectibleOrb orb)
    {
        new MessageOrbCollected(orb);
        Particle[] particles = null;
        // The emitter is chosen by the orb's state when it was displayed. An orb loaded as already
        // collected is removed from collectedEmitter. The particle array is written back through
        // the property so the moved particle takes effect.
        if (orb.collected)
        {
            particles = collectedEmitter.particles;
            particles[orb.particleID].position = -20 * Vector3.up;
            collectedEmitter.particles = particles;
        }
        else
        {
            particles = collectibleEmitter.particles;
            particles[orb.particleID].position = -20 * Vector3.up;
            collectibleEmitter.particles = particles;
        }
        Instantiate(collectParticles, orb.transformC.position, Quaternion.identity);
        GameSounds.instance.OrbCollect(orb.transformC);
        yield return null;

        // Runs one frame after collection. The achievement is started only when the collected
        // count equals exactly 100.
        if (CountOrbs() == 100)
            EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(18));
    }

    /// <summary>
    /// Returns true when every orb is collected, including when there are no orbs.
    /// </summary>
    public bool NoOrbsLeft()
    {
        foreach (CollectibleOrb orb in orbs)
        {
            if (!orb.collected)
                return false;
        }
        return true;
    }

    public int CountOrbs()
    {
        int count = 0;
        foreach (CollectibleOrb orb in orbs)
        {
            if (orb.collected) count++;
        }
        return count;
    }

    public void GetCollectedOrbs(string orbString)
    {
        foreach (CollectibleOrb orb in orbs)
        {
            // Ids beyond the saved string's length stay uncollected, so a shorter string loads
            // without error.
            if (orb.id < orbString.Length && orbString[orb.id] == '1')
                orb.collected = true;
        }
    }

    public string SaveCollectedOrbs()
    {
        // One slot per orb, with slot i holding orb id i. Three orbs with ids 0–2 and only id 1
        // collected give "010".
        char[] orbString = new char[orbs.Length];
        foreach (CollectibleOrb orb in orbs)
        {
            if (orb.collected)
                orbString[orb.id] = '1';
            else
                orbString[orb.id] = '0';
        }
        return new string(orbString);
    }

}
