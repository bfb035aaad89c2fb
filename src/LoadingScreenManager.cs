/*
 * Fades a full-screen sprite in, loads a scene asynchronously behind it, then fades the sprite out
 * and destroys its own GameObject. Load must be called first, since it sets the scene name. iTween
 * drives both fades through tweenOnUpdateCallBack and chains the steps in order: StartLoad, then
 * LevelStarted once the async load finishes, then Remove.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreenManager : MonoBehaviour {
	
	public UI2DSprite bgSpr;
	private TweenColor bgTween;
	private float bgAlpha;
	
	/// <summary>
	/// Both colours are white, so the fades replace the sprite's tint with white and vary only
	/// alpha.
	/// </summary>
	Color hiddenColour = new Color (1f, 1f, 1f, 0f);
	Color visibleColour = new Color (1f, 1f, 1f, 1f);
	
	private string LevelName;
	
	private static AsyncOperation levelLoadAsync;
	
	[SerializeField]
	private float m_FadeOutSpeed = 0.1f;
	[SerializeField]
	private float m_FadeInSpeed = 0.1f;
	
	public void Load (string levelName){
		LevelName = levelName;
		
		iTween.ValueTo(gameObject,iTween.Hash("from", hiddenColour, "to", visibleColour, "time", m_FadeOutSpeed, "onupdatetarget", gameObject, "onupdate", "tweenOnUpdateCallBack", "oncomplete", "StartLoad", "oncompletetarget", gameObject, "easetype", iTween.EaseType.easeInCubic));
		
	}
	
	private void StartLoad()
	{
        StartCoroutine(LoadAsync());     
		
		Destroy (bgTween);
	}
	
	IEnumerator LoadAsync(){
		AsyncOperation async = Application.LoadLevelAsync(LevelName);
		yield return async;
		LevelStarted ();
	}
	
	public void LevelStarted(){
		StartCoroutine (WaitForFrame());
	}
	
	public IEnumerator WaitForFrame(){
		// Waiting for the end of the frame lets the new scene render once before the fade-out
		// begins.
		yield return new WaitForEndOfFrame ();
		
		iTween.ValueTo(gameObject,iTween.Hash("from", visibleColour, "to", hiddenColour, "time", m_FadeInSpeed, "onupdatetarget", gameObject, "onupdate", "tweenOnUpdateCallBack", "oncomplete", "Remove", "oncompletetarget", gameObject, "easetype", iTween.EaseType.easeOutCubic));
	}
	
	void Remove(){
		Destroy (gameObject);
	}
	
	void tweenOnUpdateCallBack(Color newColor)
    {
        bgSpr.color = newColor;
    }
}
