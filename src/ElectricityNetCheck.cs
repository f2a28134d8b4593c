/*
 * An electric net prop that grows from scale 1 to scale over scaleDuration, lasts BuildSetting's
 * electricityNetDuration and then recycles itself, shocking each other dinosaur that enters its
 * trigger.
 */
using UnityEngine;
using DG.Tweening;

public class ElectricityNetCheck : PropBase
{
    public float scaleDuration = 2f;
    public float scale = 2f;
    public float duration = 3f;

    public override void Setup(DinosaurControllerBase dinosaur)
    {
        selfDinosaur = dinosaur;

        transform.localScale = Vector3.one;
        duration = BuildSetting.Instance.electricityNetDuration;
        // Kills a scale tween left from an earlier use before starting a new one.
        transform.DOKill();
        transform.DOScale(scale, scaleDuration);
        GetComponentInChildren<ParticleSystem>().Play();

        TimerMgr.StartSimpletTimer(duration, () => 
        { 
            Recycle();
        });
        if (!selfDinosaur.isNpc)
        {
            AudioManager.Instance.PlaySound(SoundName.ElectricityNet);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            DinosaurControllerBase beHit = other.transform.GetComponent<DinosaurControllerBase>();
            if (beHit == null)
            {
                return;
            }
            // The owner never shocks itself; others are shocked again on every entry.
            if (beHit == selfDinosaur)
            {
                return;
            }
            beHit.dinosaurProp.StartElectricShock(selfDinosaur);
        }
    }
}
