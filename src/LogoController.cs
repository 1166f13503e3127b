/*
 * Runs a timed logo splash as a small state machine. Start fades the first logo in from black, and
 * Update counts display time in Idle and then fades out. After a short Wait, ChangeLogo steps
 * UISplash to the next logo type and fades it in. Fade callbacks, not Update, move the state out
 * of FadeIn and FadeOut. Once the logo type reaches UISplash.LogoType.num, both views are hidden
 * and the finish action runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using soltazo;

public class LogoController : MonoBehaviour
{
  enum State
  {
    None  = 0,
    Wait,
    FadeIn,
    Idle,
    FadeOut,
  }

  const float GO_NEXT_LOGO_WAIT_TIME = 0.25f ;

  [SerializeField, Tooltip("フェード")]
  LogoFade      m_Fade;

  [SerializeField, Tooltip("ロゴ")]
  UISplash      m_Logo;

  [SerializeField, Tooltip("表示時間")]
  float         m_DispTime;

  [SerializeField, Tooltip("注意喚起表示時間")]
  float         m_DispTimeNotice;
  
  State         m_State;
  /// <summary>
  /// Display time for the logo now shown: m_DispTimeNotice for CoLogo1 and m_DispTime for every
  /// other type. It is recomputed each time the logo changes.
  /// </summary>
  float         m_SetDispTime;

  float         m_CurrentTime;

  float         m_WaitTime;
  
  UnityEngine.Events.UnityAction    m_FinishAction;

  void Start()
  {
    // フェード避難
    FadeManager.instance.Off();

    gameObject.SetActive ( true );
    m_Fade.Init();
    m_Logo.Init();
    m_Fade.SetColor   ( Color.black );
    m_Fade.FadeStart  ( LogoFade.Type.IN, () =>
    {
      m_State = State.Idle;
    });

    m_SetDispTime = ( m_Logo.nowType != UISplash.LogoType.CoLogo1 ) ? m_DispTime : m_DispTimeNotice;

    m_State = State.FadeIn;
  }
  
  void Update()
  {
    // Only Wait and Idle do work per frame; FadeIn and FadeOut wait for their fade callbacks, and
    // None does nothing once the sequence has ended.
    switch ( m_State )
    {
      case State.Wait:
        m_CurrentTime += Time.deltaTime;
        if ( m_CurrentTime >= GO_NEXT_LOGO_WAIT_TIME )
        {
          ChangeLogo();
          m_CurrentTime = 0;
        }
        break;

      case State.Idle:
        // Passing the last logo type ends the sequence; SetFinishAction must have been called
        // by then.
        if ( m_Logo.nowType >= UISplash.LogoType.num )
        {
          m_Fade.SetActive ( false );
          m_Logo.SetActive ( false );
          m_FinishAction.Invoke();
          m_State = State.None;
          return;
        }

        m_CurrentTime += Time.deltaTime;
        if ( m_CurrentTime >= m_SetDispTime )
        {
          m_CurrentTime = 0;

          m_Fade.FadeStart( LogoFade.Type.OUT, ()=>
          {
            m_State = State.Wait;
          });

          m_State = State.FadeOut;
        }
        break;
    }
  }
  
  
  public void SetFinishAction ( UnityEngine.Events.UnityAction action )
  {
    m_FinishAction = action;
  }

  // 非表示
  public void Delete()
  {
    gameObject.SetActive ( false );
  }
  
  public void OnTap()
  {
    // Taps are ignored on CoLogo1, so that logo stays for its full time, and during Wait, where
    // ChangeLogo is about to run anyway.
    if ( m_Logo.nowType != UISplash.LogoType.CoLogo1 && m_State != State.Wait )
    {
      ChangeLogo();
      m_CurrentTime = 0;

      m_Fade.OnTap ( );
      
      // Forces Idle even when ChangeLogo set FadeIn, so the display timer for the new logo starts
      // at once.
      m_State = State.Idle;
    }
  }
  
  void ChangeLogo()
  {
    if ( m_Logo.nowType != UISplash.LogoType.CoLogo3 )
    {
      //共鳴ロゴでなければ徐々に移行
      if ( m_Logo.nowType == UISplash.LogoType.CoLogo1 )
      {
        m_Fade.SetColor(Color.white);

        // Leaving CoLogo1 switches to a white fade with no callback, and Idle is set directly
        // instead of waiting in FadeIn.
        m_Fade.FadeStart(LogoFade.Type.IN, 0f, true );

        m_State = State.Idle;
      }
      else
      {
        m_Fade.FadeStart ( LogoFade.Type.IN, ()=>
        {
          m_State = State.Idle;
        });

        m_State = State.FadeIn;
      }

      m_Logo.SetDispLogo ( m_Logo.nowType + 1 );
    }
    else
    {
      //共鳴ロゴの場合は余韻を出してからDefaultで初期化
      m_Fade.FadeStart ( LogoFade.Type.IN, 1.2f, false, ()=>
      {
        m_State = State.Idle;
      });
      m_State = State.FadeIn;
      // CoLogo3 is the last logo; setting num makes the first Idle frame after this fade-in end
      // the sequence.
      m_Logo.SetDispLogo ( UISplash.LogoType.num );
    }

    // 注意喚起は表示時間を変える
    m_SetDispTime = ( m_Logo.nowType != UISplash.LogoType.CoLogo1 ) ? m_DispTime : m_DispTimeNotice;
  }
}
