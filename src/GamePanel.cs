/*
 * Drives the in-game HUD: distance, best score and love points through numeric image widgets, a
 * rotating speed needle, and a left or right arrow drawn at the touch point during a handle drag.
 * Drift, left and right buttons only set flags, and Update copies those flags into InputMgr every
 * frame, so a key stays held until the matching Up call. OnOpen resets the readouts and flags and
 * prepares the pause sub-panel, which the pause button opens only after GameMgr allows pausing.
 */
using UnityEngine;

public class GamePanel : GUIPanel {
	
	
	[SerializeField] NumericToImageUGUI
		distanceImageNum = null;
	
	[SerializeField]
	GameObject
		SpeedNeedle = null;

	[SerializeField]
	GameObject
		VirtualPad = null;
	
	[SerializeField] NumericToImageUGUI
		lovePointText = null;

	[SerializeField] NumericToImageUGUI
		bestScoreText = null;

	
	/// <summary>
	/// Held-state flags written by the button callbacks and read only in Update; cleared in OnOpen
	/// so a press still held when the panel last closed does not carry over.
	/// </summary>
	bool isDriftButtonDown = false;
	bool isRightButtonDown = false;
	bool isLeftButtonDown = false;


	[SerializeField] GameObject
		leftArrow = null;
	
	[SerializeField] GameObject
		rightArrow = null;

	[SerializeField] PauseSubPanel
		pausePanel = null;


	public override void OnOpen() {
		base.OnOpen();
		this.SetSpeed(0);
		this.SetDistance(0);
		this.SetBestScore( SingletonMonoBehaviour<ScoreMgr>.Instance.GetBestScore() );
		this.initPausePanel();
		
		isDriftButtonDown = false;
		isRightButtonDown = false;
		isLeftButtonDown = false;
	}

	public void SetDistance( float dis ){
		this.distanceImageNum.SetNumber( dis, 3 );
	}

	public void SetLovePoint( int point ){
		this.lovePointText.SetNumber( point );
	}
	
	public void SetBestScore( float dis ){
		this.bestScoreText.SetNumber( dis, 3 );
	}

	public void SetSpeed( float speed ){
		speed *= 2;

		// The clamp ceiling is re-randomized on every call, so at top speed the needle wobbles
		// between about -234 and -246 degrees. Example: speed 30 doubles to 60, stays under the
		// ceiling and gives a Z angle of -120; speed 100 doubles to 200, is clamped to, say, 120
		// and gives -240. Negative speeds clamp to 0.
		float maxDegree = Random.Range( 117f, 123f );
		speed = Mathf.Clamp( speed, 0, maxDegree );
		float degree = -speed * 2;
		this.SpeedNeedle.transform.localEulerAngles = new Vector3(0, 0, degree );
	}

	

	public void DriftButtonDown(){
		this.isDriftButtonDown = true;
	}

	public void DriftButtonUp(){
		this.isDriftButtonDown = false;
	}

	

	void Update(){
		SingletonMonoBehaviour<InputMgr>.Instance.SetKey(InputKey.Drift, isDriftButtonDown);
		SingletonMonoBehaviour<InputMgr>.Instance.SetKey(InputKey.Left, isLeftButtonDown);
		SingletonMonoBehaviour<InputMgr>.Instance.SetKey(InputKey.Right, isRightButtonDown);
		
		
	}

	
	public void LeftButtonDown(){
		this.isLeftButtonDown = true;
	}
	
	public void LeftButtonUp(){
		this.isLeftButtonDown = false;
	}
	
	public void RightButtonDown(){
		this.isRightButtonDown = true;
	}
	
	public void RightButtonUp(){
		this.isRightButtonDown = false;
	}
	

	
	
	//handle
	public void OnHandleStart( Touch t ){
		this.rightArrow.SetActive(false);
		this.leftArrow.SetActive(false);
	}
	
	public void OnHandleEnd(){
		this.rightArrow.SetActive(false);
		this.leftArrow.SetActive(false);
	}
	
	/// <summary>
	/// A delta of exactly zero falls to the else branch and shows the left arrow; whichever arrow
	/// is visible is moved to the touch's screen position.
	/// </summary>
	public void OnHandleUpdate( Touch t, float delta ){
		GameObject o;
		if( delta > 0 ){
			this.rightArrow.SetActive(true);
			this.leftArrow.SetActive(false);
			o = this.rightArrow;
		} else {
			this.rightArrow.SetActive(false);
			this.leftArrow.SetActive(true);
			o = this.leftArrow;
		}
		o.transform.position = t.position;
	}

	
	void initPausePanel(){
		this.pausePanel.OnOpenParentPanel();
	}

	public void OnPressPauseButton(){
		// When GameMgr refuses the pause nothing happens, not even the click sound.
		if( SingletonMonoBehaviour<GameMgr>.Instance.CheckCanPause() == false ){ return; }
		
		SingletonMonoBehaviour<GameMgr>.Instance.StartPause();
		this.pausePanel.OnOpen();

		OnClickSound();
	}

	public void OnPressRetryButton(){
		SingletonMonoBehaviour<GameMgr>.Instance.RetryInGame();

		OnClickSound();
	}

	
	
}
