/*
 * Decides which tutorial phase, if any, belongs on the current screen, and drives that phase's
 * prefab-based flow. The static TutorialPhases table pairs each phase number with three things:
 * the screen type that hosts it, the TutorialEvent subclass that hooks that screen's buttons, and
 * a prefab name. CurrentPhase picks the entry whose number equals TutorialProgress.CurrentPhaseNo,
 * or NullTutorialPhase when none does. CreateInstance builds one controller, caches it statically,
 * and picks NullPhaseController when the current phase's screen type differs from the caller's. A
 * screen calls CreateCurrentPhase to instantiate the phase prefab, moves through it with the step
 * methods, and calls ShowNextPhase to advance progress and load the next phase.
 */
using System;
using System.Collections;
using Belrador.System;
using UnityEngine;
using Belrador.Extensions;


/// <summary>
/// チュートリアルの制御クラス
/// </summary>
public class TutorialPhaseController : MonoBehaviour
{
    #region チュートリアル情報

    /// <summary>
    /// Static cache set by the first CreateInstance call; nothing in this class clears it, so every
    /// later CreateInstance or GetInstanceAsync call gets that same controller whichever screen
    /// asks.
    /// </summary>
    private static TutorialPhaseController m_cacheInstance;
    /// <summary>
    /// Root of the prefab instantiated by CreateCurrentPhase; ShowNextStep, ShowCurrentStep and
    /// HideCurrentStep act on its TutorialFlowController and return early while it is null.
    /// </summary>
    private GameObject m_tutorial;

    /// <summary>
    /// 各画面ごとのチュートリアルイベント定義
    /// </summary>
    public static PhaseInfoBase[] TutorialPhases = new PhaseInfoBase[]
        {
            new PhaseInfo<HomeMain,Tutorial01_Event>(){ PhaseNo = Tutorial.Phase.No01_Home, PrefabName = "Tutorial01_01_Home" },
            new PhaseInfo<QuestMain,Tutorial02_Event>(){ PhaseNo = Tutorial.Phase.No02_Quest, PrefabName = "Tutorial02_01_Quest" },
            new PhaseInfo<HomeMain,Tutorial04_Event>(){ PhaseNo = Tutorial.Phase.No04_Home, PrefabName = "Tutorial04_01_Home" },
            new PhaseInfo<PartyMain,Tutorial05_Event>(){ PhaseNo = Tutorial.Phase.No05_PartyMenu, PrefabName = "Tutorial05_01_Party" },
            new PhaseInfo<PartyMenuMain,Tutorial06_Event>(){ PhaseNo = Tutorial.Phase.No06_Organization, PrefabName = "Tutorial06_01_Organization" },
            new PhaseInfo<QuestMain,Tutorial07_Event>(){ PhaseNo = Tutorial.Phase.No07_Quest, PrefabName = "Tutorial07_01_Quest" },

            new PhaseInfo<HomeMain,Tutorial09_Event>(){ PhaseNo = Tutorial.Phase.No09_Home, PrefabName = "Tutorial09_01_Home" },
            new PhaseInfo<PartyMain,Tutorial10_Event>(){ PhaseNo = Tutorial.Phase.No10_PartyMenu, PrefabName = "Tutorial10_01_Party" },
            new PhaseInfo<PieceStrange, Tutorial11_Event>(){ PhaseNo = Tutorial.Phase.No11_MemberPiceStrange, PrefabName = "Tutorial11_01_MemberPieceStrange" },
            new PhaseInfo<PieceStrange, Tutorial12_Event>(){ PhaseNo = Tutorial.Phase.No12_MemberPiceStrange, PrefabName = "Tutorial12_01_MemberPieceStrange" },
            new PhaseInfo<PartyMain,Tutorial13_Event>(){ PhaseNo = Tutorial.Phase.No13_PartyMenu, PrefabName = "Tutorial13_01_Party" },
            new PhaseInfo<MemberStrange, Tutorial14_Event>(){ PhaseNo = Tutorial.Phase.No14_MemberStrange, PrefabName = "Tutorial14_01_MemberStrange" },
            new PhaseInfo<MemberStrange, Tutorial15_Event>(){ PhaseNo = Tutorial.Phase.No15_MemberStrange, PrefabName = "Tutorial15_01_MemberStrange" },
            new PhaseInfo<QuestMain,Tutorial16_Event>(){ PhaseNo = Tutorial.Phase.No16_MemberQuest, PrefabName = "Tutorial16_01_Quest" },

            new PhaseInfo<HomeMain,Tutorial18_Event>(){ PhaseNo = Tutorial.Phase.No18_Home, PrefabName = "Tutorial18_01_Home" },

            new PhaseInfo<LoginBonusMain, Tutorial19_Event>(){ PhaseNo = Tutorial.Phase.No19_LoginBonus },
            new PhaseInfo<HomeMain,Tutorial20_Event>(){ PhaseNo = Tutorial.Phase.No20_Home, PrefabName = "Tutorial20_01_Home" },

            new PhaseInfo<MessageBoxMain, Tutorial21_Event>(){ PhaseNo = Tutorial.Phase.No21_MessageBox, PrefabName = "Tutorial21_01_MessageBox" },
            new PhaseInfo<MessageBoxMain, Tutorial22_Event>(){ PhaseNo = Tutorial.Phase.No22_MessageBox, PrefabName = "Tutorial22_01_MessageBox" },

            new PhaseInfo<GachaMenu, Tutorial23_Event>(){ PhaseNo = Tutorial.Phase.No23_Gacha, PrefabName = "Tutorial23_01_Gacha" },
            new PhaseInfo<GachaMain, Tutorial24_Event>(){ PhaseNo = Tutorial.Phase.No24_ProScoutGacha, PrefabName = "Tutorial24_01_ProScoutGacha" },
            new PhaseInfo<GachaMain, Tutorial25_Event>(){ PhaseNo = Tutorial.Phase.No25_ProScoutGacha, PrefabName = "Tutorial25_01_ProScoutGacha" },
            new PhaseInfo<HomeMain, Tutorial26_Event>(){ PhaseNo = Tutorial.Phase.No26_Home, PrefabName = "Tutorial26_01_Home" },
        };

    /// <summary>
    /// Sentinel returned by CurrentPhase when no table entry matches. Its owner type is
    /// System.Object, which never equals the exact runtime type of a MonoBehaviour, so IsAppliedTo
    /// is false for every screen. Its empty PrefabName makes CreateCurrentPhase complete at once,
    /// and IsShown detects it by reference.
    /// </summary>
    public static PhaseInfoBase NullTutorialPhase = new PhaseInfo<System.Object,NullTutorialEvent>()
    {
        PhaseNo = (Tutorial.Phase) (-1), 
        PrefabName = string.Empty,
    };
    /// <summary>
    /// Highest phase number in the table as an int; TutorialProgress.FinishCurrentPhase compares
    /// against it to decide when the whole tutorial has been passed.
    /// </summary>
    public static int TutorialLastPhaseNo{ 
        get { return (int)GetLastPhase().PhaseNo; }
    }

    /// <summary>
    /// 最後のチュートリアルフェーズを取得する
    /// </summary>
    private static PhaseInfoBase GetLastPhase()
    {
        // Scans the whole table instead of taking the final element, so the result does not depend
        // on entry order; with the table as listed it is No26_Home. Returns null only for an empty
        // table.
        PhaseInfoBase lastPhase = null;

        foreach( var phase in TutorialPhases )
        {
            if( null == lastPhase || phase.PhaseNo > lastPhase.PhaseNo )
            {
                lastPhase = phase;
            }
        }

        return lastPhase;
    }


    #endregion チュートリアル情報





    #region インターフェース

    /// <summary>
    /// チュートリアル制御インスタンスを取得します
    /// </summary>
    public static TutorialPhaseController CreateInstance( MonoBehaviour main )
    {
        // Only the first call chooses the controller type. Later calls ignore main and return the
        // cached one.
        if( null == m_cacheInstance )
        {
            // IsAppliedTo compares exact runtime types, so a subclass of the phase's screen type
            // does not count as a match and gets a NullPhaseController.
            if( CurrentPhase.IsAppliedTo( main ) )
            {
                var obj = new GameObject(string.Format("_TutorialPhaseCtl[{0}](Generated)", main.name ));
                m_cacheInstance = obj.AddComponent<TutorialPhaseController>();
            }
            else
            {
                var obj = new GameObject("_TutorialPhaseCtl[NULL](Generated)");
                m_cacheInstance = obj.AddComponent<NullPhaseController>();
            }
        }
        return m_cacheInstance;
    }
    public static void GetInstanceAsync(MonoBehaviour context, Action<TutorialPhaseController> callback)
    {
        // Even when the instance already exists, the callback is deferred through CallLater, so
        // callers see the same asynchronous behaviour either way.
        if (null != m_cacheInstance)
        {
            context.CallLater(()=>callback( m_cacheInstance ));
            return;
        }
        context.StartCoroutine(GetInstanceCoroutine(callback));
    }
    private static IEnumerator GetInstanceCoroutine(Action<TutorialPhaseController> callback)
    {
        // Polls once per frame until some other caller's CreateInstance fills the cache, then lets
        // one more frame pass. The coroutine runs on context, so if context's GameObject is
        // destroyed or deactivated first, callback is never called.
        while (null == m_cacheInstance)
            yield return null;
        yield return null;
        callback(m_cacheInstance);
    }

    public static void GotoResumeScene()
    {
        // The No24/No25 gacha phases are hosted by GachaMain, which is reopened with a Gacha built
        // from the PROSCOUT_GACHA_001 master entry. Every other phase reopens its owner scene with
        // no extra argument.
        if( CurrentPhase.IsAppliedTo<GachaMain>() )
        {
            MstGacha gacha = MstGacha.FindByCode("PROSCOUT_GACHA_001");
            var g = new Gacha(gacha);
            CommonUIMain.GotoNextScene(CurrentPhase.SceneName, true, g);
        }
        else
        {
            CommonUIMain.GotoNextScene(CurrentPhase.SceneName, true);
        }
        
    }
    #endregion インターフェース





    #region チュートリアル メイン制御

    /// <summary>
    /// 現在の進行度に当てはまるフェーズを取得します
    /// </summary>
    public static PhaseInfoBase CurrentPhase
    {
        get
        {
            // Compares numeric values. Progress numbers with no entry, such as No03_Battle,
            // No08_Battle and No17_Battle, fall through to NullTutorialPhase.
            var phaseInfo = Array.Find( TutorialPhases , ( p ) => (int)p.PhaseNo == (int)TutorialProgress.CurrentPhaseNo );
            return ( null == phaseInfo ) ? NullTutorialPhase : phaseInfo;
        }
    }
    public virtual bool IsShown
    {
        get
        {
            // True exactly when the current progress number has an entry in TutorialPhases.
            return ( !object.ReferenceEquals( CurrentPhase , NullTutorialPhase) );
        }
    }




    /// <summary>
    /// OnClick イベントをオーバーライドし、チュートリアルと紐づけます。
    /// </summary>
    public virtual void OverrideEvent<T>( T ownerClass, UIButton target = null ) where T : MonoBehaviour
    {
        // Reads CurrentPhase at call time, so after ShowNextPhase advances progress, the same
        // controller binds the next phase's event type.
        var phaseInfo = CurrentPhase;
        // The event component is added to ownerClass's GameObject only once per phase entry, then
        // cached in that static entry and reused on later calls.
        var eventHandler = phaseInfo.GetEventComponent(ownerClass);
        eventHandler.OverrideEvent<T>( target, this );
    }

    /// <summary>
    /// 現在のチュートリアルフェーズを生成します。
    /// </summary>
    public virtual TutorialFlowController CreateCurrentPhase(Action onTutorialFinishedFunc, Action onTutorialOpen=null )
    {
        var phaseInfo = CurrentPhase;
        // Reached for No19_LoginBonus, which has no PrefabName, and for the null phase. Both
        // callbacks still run, open before finished, but the caller gets null instead of a flow
        // controller.
        if( string.IsNullOrEmpty( phaseInfo.PrefabName ) )
        {
            // プレハブが設定されてない場合は、即終了する
            this.CallLater( () => 
            {
                if (null != onTutorialOpen) onTutorialOpen(); 
                if (null != onTutorialFinishedFunc) onTutorialFinishedFunc();    
            });
            return null;
        }

        // プレハブからチュートリアルを生成する
        TutorialFlowController flowCtl = null;
        // If the prefab cannot be loaded, only an error is logged and neither callback ever runs;
        // the null return is the only signal.
        var prefab = PersistentAssetLoader.GetTutorial( phaseInfo.PrefabName );
        if (prefab != null)
        {
            // ShowNextPhase destroys any previous root before calling here, since this assignment
            // replaces the only reference to it.
            m_tutorial = Instantiate(prefab) as GameObject;
            m_tutorial.transform.localPosition = Vector3.zero;
            flowCtl = m_tutorial.GetComponent<TutorialFlowController>();
            // Showing waits 0.1 s, so the flow controller returned to the caller is not yet shown.
            // ShowNextPhase sets ForceResume and calls HideCurrentStep within that gap.
            this.CallLater(0.1f, () =>
            {
                flowCtl.Show(onTutorialOpen);
                flowCtl.OnTutorialFinished = onTutorialFinishedFunc;                
            });            
        }
        else
        {
            Debug.LogError("チュートリアルプレハブ読み込み失敗:" + phaseInfo.PrefabName);
        }
        return flowCtl;
    }

    /// <summary>
    /// 次のチュートリアルフェーズを生成し、現状のチュートリアルを破棄します。
    /// </summary>
    public virtual void ShowNextPhase(Action onTutorialFinishedFunc = null, bool hide = false, bool forceResume = false )
    {
        if( null != m_tutorial )
        {
            Destroy( m_tutorial );
        }
        // Must follow the destroy and precede CreateCurrentPhase. Advancing progress is what makes
        // CurrentPhase resolve to the next phase; otherwise the same prefab would be loaded again.
        Finish();
        // No open callback is passed, so the next phase opens without notifying anyone.
        var flowCtl = CreateCurrentPhase(onTutorialFinishedFunc);
        if (null != flowCtl)
        {
            flowCtl.ForceResume = forceResume;
        }

        if(hide && null != flowCtl)
        {
            flowCtl.HideCurrentStep();
        }
    }
    /// <summary>
    /// 次のステップの準備をします
    /// </summary>
    public virtual void ShowNextStep(bool hideNext = false)
    {
        if (null == m_tutorial)
        {
            return;
        }
        var flowCtl = m_tutorial.GetComponent<TutorialFlowController>();
        flowCtl.OnNext();
        if (hideNext)
        {
            flowCtl.HideCurrentStep();
        }
    }

    /// <summary>
    /// 現在のステップを表示する
    /// </summary>
    public virtual void ShowCurrentStep( float delaySec = 0f )
    {
        if (null == m_tutorial)
        {
            return;
        }


        // The lambda reads m_tutorial when it runs, so after a delay it acts on whatever root is
        // current at that moment, not the one present at the call.
        Action action = (() =>
                {
                    var flowCtl = m_tutorial.GetComponent<TutorialFlowController>();
                    flowCtl.ShowCurrentStep();
                });

        if (delaySec > 0f)
        {
            this.CallLater(delaySec,action);
        }
        else
        {
            action();
        }
        
    }

    /// <summary>
    /// 現在のステップを非表示にします
    /// </summary>
    public virtual void HideCurrentStep( )
    {
        if (null == m_tutorial)
        {
            return;
        }

            var flowCtl = m_tutorial.GetComponent<TutorialFlowController>();
            flowCtl.HideCurrentStep();
    }

    /// <summary>
    /// 現在のチュートリアルフェーズを指定された進度にします
    /// </summary>
    public virtual void Finish()
    {
        // Moves persisted progress forward by one; TutorialProgress switches to the finished state
        // once the last table phase is passed.
        TutorialProgress.FinishCurrentPhase();
    }
    #endregion チュートリアル メイン制御






    /// <summary>
    /// 各画面ごとのフェーズ情報
    /// </summary>
    public abstract class PhaseInfoBase
    {
        public Tutorial.Phase PhaseNo;
        public string PrefabName;
        protected TutorialEvent m_tutorialEvent;
        protected abstract Type OwnerType { get; }
        protected abstract TutorialEvent CreateEventComponent(MonoBehaviour ownerClass);

        /// <summary>
        /// 対象オブジェクトに対しこのフェーズの設定が適用されているか確認する
        /// </summary>
        /// <param name="target">GetType()したTypeを適用する</param>
        public virtual bool IsAppliedTo( System.Object target )
        {
            return target.GetType() == this.OwnerType;
        }
        /// <summary>
        /// 対象オブジェクトに対しこのフェーズの設定が適用されているか確認する
        /// </summary>
        public virtual bool IsAppliedTo<T>()
        {
            return typeof(T) == this.OwnerType;
        }

        /// <summary>
        /// イベントコンポーネントを取得する
        /// クラスにアタッチされていない場合は新規生成する（Instantiate）
        /// </summary>
        public virtual TutorialEvent GetEventComponent( MonoBehaviour ownerClass )
        {
            // TutorialEvent is a Component, since AddComponent accepts it, so Unity equality
            // treats a destroyed cached component as null and a fresh one is added to the new
            // owner.
            if( null == m_tutorialEvent )
            {
                m_tutorialEvent = CreateEventComponent(ownerClass);
            }
            return m_tutorialEvent;
        }
        /// <summary>
        /// シーン名を取得します
        /// </summary>
        public string SceneName{ get { return BelradorUIMain.GetSceneName( OwnerType ); } }
    }

    /// <summary>
    /// フェーズ情報定義
    /// </summary>
    /// <typeparam name="TOwner">フェーズコントローラが配置されるクラス</typeparam>
    /// <typeparam name="TEvent">TutorialEventのサブクラス（フェーズで使用するイベント処理クラス）</typeparam>
    class PhaseInfo<TOwner, TEvent> : PhaseInfoBase where TEvent : TutorialEvent
    {
        protected override Type OwnerType
        { 
            get { return typeof(TOwner); } 
        }
        protected override TutorialEvent CreateEventComponent( MonoBehaviour owner )
        {
            // Adds TEvent to the owner's GameObject rather than to this controller's, so the
            // handler lives and dies with that screen.
            return ((Component)owner).gameObject.AddComponent<TEvent>();
        }
    }

    /// <summary>
    /// 何も処理をしない空実装
    /// </summary>
    class NullTutorialEvent : TutorialEvent
    {
        /// <summary>
        /// Leaves the target button's handler unchanged, so screens outside any phase behave
        /// normally.
        /// </summary>
        public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
        {
            
        }
    }

}
