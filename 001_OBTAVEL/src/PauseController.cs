/*
 * Toggles a pause panel. Opening it activates the panel, sets Time.timeScale to 0, pauses audio
 * and scales the panel up with a DOTween tween. Closing it scales the panel to zero, then restores
 * time and audio and hides the panel once the tween ends. A click on the CanvasBlocker closes the
 * panel, and OnEnable hides it at once without a tween.
 */
using DG.Tweening;
using OBTAVEL;
using UnityEngine;


public class PauseController : MonoBehaviour
{
    private bool pannel_shown = false;

    public RectTransform pannel;
    public GameObject blocker;
    public float anim_duration = 0.2f;
    public Ease easing = Ease.InCubic;

    public void OnEnable()
    {
        ShowPannel(false, false);
        CanvasBlocker.OnClick += OnBlockerClick;
    }
    
    public void OnDisable()
    {
        CanvasBlocker.OnClick -= OnBlockerClick;        
    }
    
    private void OnBlockerClick()
    {
        ShowPannel(false);
    }
    
    private void ShowPannel(bool show, bool use_tween = true)
    {
        pannel_shown = show;
        
        if(use_tween)
        {
            if(pannel_shown)
            {
                pannel.gameObject.SetActive(true);
                Time.timeScale = 0;
                AudioListener.pause = true;
            }
            
            // SetUpdate(true) runs the tween on unscaled time, so it still plays while timeScale
            // is 0. The callback reads pannel_shown when the tween finishes, so reopening the
            // panel during a closing tween keeps time frozen and the panel active.
            pannel.DOScale(pannel_shown ? 2 : 0, anim_duration).SetEase(easing).SetUpdate(true).OnComplete(() => 
                                {
                                    if (!pannel_shown)
                                    {
                    Time.timeScale = 1;
                    AudioListener.pause = false;
                                        pannel.gameObject.SetActive(false);
                                    }
                                });                     
        }
        else
        {
            pannel.localScale = pannel_shown ? Vector3.one : Vector3.zero;
            pannel.gameObject.SetActive(pannel_shown);
        }
        
        blocker.SetActive(pannel_shown);
    }
                             
    public void OpenSettingsPannel()
    {        
        ShowPannel(!pannel_shown);
    }
    
}
