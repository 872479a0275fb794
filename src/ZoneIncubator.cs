/*
 * Drives one pair of particle effects per incubator slot from the slot's state. initialize creates
 * one EffectInfo per incubator and assigns child objects to slots by name: "Incubator_start" plus
 * a number for the in-use effect, "Incubator_finish" plus a number for the finished effect. Once
 * both effects of a slot exist, its EffectInfo creates an observable Status whose listener plays
 * or stops them. Update writes each slot's state into Status every frame.
 */
using UnityEngine;
using System;

//==========================================================================================
// 孵卵器ゾーン
//==========================================================================================
public class ZoneIncubator : Zone
{
    //======================================================================================
    // Classes
    //======================================================================================
    public class EffectInfo
    {
        private ParticleSystem inUseEffect = null;
        private ParticleSystem finishedEffect = null;

        public ActionPropaty<IncubatorPanel.IncubatorNodeData.IncubatorStatus> Status { 
            get; 
            private set; 
        }

        /// <summary>
        /// Clears the Status listeners when the garbage collector finalizes the object.
        /// </summary>
        ~EffectInfo()
        {
            if (Status != null) {
                Status.RemoveAll();
            }
        }

        //--------------------------------------------------------------------------------------
        /*
        * 孵卵中エフェクトを設定
        * @param trans Transform
        */
        //--------------------------------------------------------------------------------------
        public void SetInUseEffect(Transform trans)
        {
            // The first transform assigned is kept; later calls for the same slot are ignored.
            if (inUseEffect == null) {
                // Looks for the particle system on the transform itself first, then on children,
                // including inactive ones.
                inUseEffect = trans.GetComponent<ParticleSystem>();
                if (inUseEffect == null) {
                    inUseEffect = trans.GetComponentInChildren<ParticleSystem>(true);
                }
                if (inUseEffect != null) {
                    // The object is activated but the effect is stopped until a state arrives.
                    trans.gameObject.SetActive(true);
                    inUseEffect.Stop();
                }
                // Runs after each setter, so Status is created when the second effect arrives,
                // whichever order they come in.
                setStatusPropaty();
            }
        }

        //--------------------------------------------------------------------------------------
        /*
        * 孵卵終了エフェクトを設定
        * @param trans Transform
        */
        //--------------------------------------------------------------------------------------
        public void SetFinishedEffect(Transform trans)
        {
            if (finishedEffect == null) {
                finishedEffect = trans.GetComponent<ParticleSystem>();
                if (finishedEffect == null) {
                    finishedEffect = trans.GetComponentInChildren<ParticleSystem>(true);
                }
                if (finishedEffect != null) {
                    trans.gameObject.SetActive(true);
                    finishedEffect.Stop();
                }
                setStatusPropaty();
            }
        }

        //--------------------------------------------------------------------------------------
        private void setStatusPropaty()
        {
            // Until both effects exist, Status stays null and Update skips the slot.
            if (inUseEffect != null && finishedEffect != null)
            {
                Status = new ActionPropaty<IncubatorPanel.IncubatorNodeData.IncubatorStatus>
                    (IncubatorPanel.IncubatorNodeData.IncubatorStatus.Empty);

                Status.Add((stat) => {
                    // Unity's overloaded null check makes the listener do nothing once either
                    // particle system has been destroyed.
                    if (inUseEffect == null || finishedEffect == null || this == null) {
                        return;
                    }

                    inUseEffect.gameObject.SetActive(true);
                    finishedEffect.gameObject.SetActive(true);

                    // Empty stops both effects. Finished plays only the finish effect. Any other
                    // state plays only the in-use effect.
                    if (stat == IncubatorPanel.IncubatorNodeData.IncubatorStatus.Empty) {
                        inUseEffect.Stop();
                        finishedEffect.Stop();
                    } else if (stat == IncubatorPanel.IncubatorNodeData.IncubatorStatus.Finished) {
                        inUseEffect.Stop();
                        finishedEffect.Play();
                    } else {
                        inUseEffect.Play();
                        finishedEffect.Stop();
                    }
                    return;
                });
            }
        }
    }


    //======================================================================================
    // Values
    //======================================================================================
    private EffectInfo[] effectInfo = null;
    private readonly string inUseEffectKey = "Incubator_start";
    private readonly string finishedEffectKey = "Incubator_finish";

    //======================================================================================
    // Private Functions
    //======================================================================================

    //--------------------------------------------------------------------------------------
    /*
    * IncubatorNodeの番号を取得
    * @param trans Transform
    * @param key キー
    * @return IncubatorNodeの番号
    */
    //--------------------------------------------------------------------------------------
    private int getEffectNumber(Transform trans, string key)
    {
        string str;
        int ret = 0;

        if (trans.name.IndexOf(key) >= 0) {
            // Substring strips key.Length characters from the start, so the number is read
            // correctly only when the name begins with the key, for example "Incubator_start2"
            // gives "2".
            str = trans.name.Substring(key.Length);
            if (!(int.TryParse(str, out ret))) {
                ret = 0;
            }
        }

        // Names count slots from 1, so "Incubator_finish1" maps to slot 0. A name without the key
        // or without a valid number gives -1, which the caller rejects.
        return ret - 1; // １スタートがわかりやい
    }

    //--------------------------------------------------------------------------------------
    // エフェクトのトランスフォームを設定
    private bool setEffectTrans(Transform trans, bool finishedEffect)
    {
        string effectKey = finishedEffect ? finishedEffectKey : inUseEffectKey;
        int number = getEffectNumber(trans, effectKey);
        // Numbers outside the slot range are ignored; with 3 incubators, "Incubator_start4" gives
        // 3 and is skipped.
        if (0 <= number && number < effectInfo.Length) {
            if (effectInfo[number] == null) {
                effectInfo[number] = new EffectInfo();
            }

            if (finishedEffect) {
                effectInfo[number].SetFinishedEffect(trans);
            } else {
                effectInfo[number].SetInUseEffect(trans);
            }
            return true;
        }

        return false;
    }

    //======================================================================================
    // Override Functions
    //======================================================================================
    protected override void initialize()
    {
        base.initialize();

        // Update reads this array, so it exists only once initialize has run.
        effectInfo = new EffectInfo[WorldData.IncubatorDatas.IncubatorCount];

        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform childTrans = transform.GetChild(i);
            // Each child is tried as an in-use effect first; a child that fails that test is tried
            // as a finished effect.
            if (childTrans != null && !setEffectTrans(childTrans, false)) {
                setEffectTrans(childTrans, true);   // isInUseでない場合は、isFinished
            }
        }
    }

    //--------------------------------------------------------------------------------------
    private void Update()
    {
        for (int i = 0; i < effectInfo.Length; ++i) {
            if (effectInfo[i] != null && effectInfo[i].Status != null) {
                // Empty is checked before Finished, so a slot that reports both is treated as
                // Empty.
                if (WorldData.IncubatorDatas.IsEmpty(i)) {
                    effectInfo[i].Status.Value = 
                        IncubatorPanel.IncubatorNodeData.IncubatorStatus.Empty;
                } else if (WorldData.IncubatorDatas.IsFinished(i)) {
                    effectInfo[i].Status.Value = 
                        IncubatorPanel.IncubatorNodeData.IncubatorStatus.Finished;
                } else {
                    effectInfo[i].Status.Value = 
                        IncubatorPanel.IncubatorNodeData.IncubatorStatus.InUse;
                }
            }
        }
    }
}
