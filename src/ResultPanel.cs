/*
 * Runs the post-run result screen: on open it locks buttons for a second, resets sub-panels to
 * Main, configures the movie gift, gatya and review prompts, sizes the screenshot frame and fills
 * the readouts. Sub-panels live in one array indexed by ResultSubPanelEnum, and opening or closing
 * goes through OpenSubPanel and CloseSubPanel. Love point gains animate in FixedUpdate by counting
 * the readout up and spawning floating items, and each gift, gatya and share handler stops that
 * animation once past the lock. Queued result directions play from a coroutine at end of frame
 * unless a counted pause, such as the review prompt, holds them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class ResultPanel : GUIPanel {
	/// <summary>
	/// Seconds of count-up per point gained: a gain of 100 animates for 3 seconds.
	/// </summary>
	const float LovePointAnimBaseTime = 0.03f;

	/// <summary>
	/// The review prompt first appears at play count 5 (10 / 2 with integer division) and then
	/// every 10 plays: 15, 25 and so on.
	/// </summary>
	const int ReviewPanelShowCountInterval = 10;
	const int ReviewPanelShowFirstCount = ReviewPanelShowCountInterval / 2;

	[SerializeField]
	NumericToImageUGUI distanceImageNum = null;
	
	[SerializeField]
	GameObject[] letterBox = null;
	
	[SerializeField]
	GameObject[] centeringIimages = null;


	bool movedOculusPos = false;

	/// <summary>
	/// Set on each open and cleared one second later by coroutineButtonUnlockLator; every handler
	/// that checks it returns early while it is set.
	/// </summary>
	bool lockAllButtons = false;
	
	/// <summary>
	/// Indexed by casting ResultSubPanelEnum to int, so the array order must match the enum; the
	/// Gatya and ResultDirection slots are cast to GatyaSubPanel and ResultDirection and must hold
	/// those types or the cast throws.
	/// </summary>
	[SerializeField]
	SubPanelBase[] subPanels = null;
	/// <summary>
	/// Records the last index passed to OpenSubPanel; CloseSubPanel leaves it unchanged.
	/// </summary>
	ResultSubPanelEnum latestOpenSubPanel = ResultSubPanelEnum.Main; //デフォルトはメイン

	[SerializeField]
	RawImage screenShotImage = null;

	[SerializeField]
	NumericToImageUGUI lovePointText = null;

	[SerializeField]
	NumericToImageUGUI bestDistanceText = null;
	
	[SerializeField]
	NumericToImageUGUI garekiRemainText = null;

	[SerializeField]
	GameObject[] PCDisableObjects = null;

	[SerializeField]
	RectTransform
		PCScreenShotPosition = null;

	[SerializeField]
	RectTransform
		PCFreeGiftPos = null;

	[SerializeField]
	RectTransform
		PCGatyaGiftPos = null;

	[SerializeField]
	RectTransform
		lovePointAnimParent = null;

	[SerializeField]
	ResultLovePointAnimItem
		lovePointPrefab = null;

	/// <summary>
	/// Count-up state: the readout runs from lovePointStartPoint to start plus lovePointAddPoint
	/// between the two times, and flushedLovePointText marks that the final value has been written.
	/// </summary>
	float
		lovePointAnimStartTime;
	float
		lovePointAnimEndTime;
	int
		lovePointStartPoint;
	int
		lovePointAddPoint;
	bool
		flushedLovePointText = false;

	[SerializeField]
	RectTransform
		screenshotParent = null;


	/// <summary>
	/// Floating items spawned by updateLovePointAnim; removing them through DestroyLovePoint or
	/// DestroyAllLovePoint keeps destroyed objects out of the list.
	/// </summary>
	List<ResultLovePointAnimItem> lovePointList = new List<ResultLovePointAnimItem>();

	[SerializeField]
	GameObject
		movieGiftParent = null;
	
	[SerializeField]
	Button
		movieGiftButton = null;
	
	
	[SerializeField]
	Text
		freeGiftText = null;
	
	
	[SerializeField]
	Button
		freeGiftButton = null;

	[SerializeField]
	RectTransform
		freeGiftParent = null;


	[SerializeField]
	Text
		gatyaText;
	
	[SerializeField]
	Button
		gatyaButton;

	[SerializeField]
	RectTransform
		gatyaParent = null;

	/// <summary>
	/// pauseRequestCount counts outstanding PauseResultDirection calls; directions stay held until
	/// each is matched by ResumeResultDirection. Both are reset on open.
	/// </summary>
	bool isPauseResultDirection = false;
	int pauseRequestCount = 0;

	public override void OnOpen() {
		base.OnOpen();
		this.lockAllButtons = true;
		this.isPauseResultDirection = false;
		this.pauseRequestCount = 0;

		//ほんのちょっとボタンをロック
		StartCoroutine( this.coroutineButtonUnlockLator() );

		// Order matters: initSubPanls opens Main first, then initReviewSubPanel can open Review
		// over it and pause directions before startResultDirection checks the pause flag.
		this.initSubPanls();
		this.initMovieGift();
		this.initFreeGift();
		this.initGatya();
		this.initReviewSubPanel();

		this.initScreenShot();

		this.SetBestDistance();

		this.SetGarekiRemain();

		this.initPCButton();

		this.initLovePoint();

		StartCoroutine(this.startResultDirection());
	}

	IEnumerator coroutineButtonUnlockLator(){
		yield return new WaitForSeconds(1.0f);
		this.lockAllButtons = false;
	}
	
	public override void OnClose(){
		base.OnClose();
		this.StopLovePointAnim();
	}

	void initPCButton(){
	}

	void FixedUpdate () {
		this.updateLovePointAnim();
	}
	
	public void SetDistance( float dis ){
		this.distanceImageNum.SetNumber( dis, 3 );
	}
	
	void SetGarekiRemain( ){
		this.garekiRemainText.SetNumber( SingletonMonoBehaviour<GarekiMgr>.Instance.GetDistanceRemain(), 3 );
	}

	void SetBestDistance(){
		float dis = SingletonMonoBehaviour<ScoreMgr>.Instance.GetBestScore();
		this.bestDistanceText.SetNumber( dis, 3 );
	}

	void initLovePoint(){
		this.SetLovePoint( SingletonMonoBehaviour<ScoreMgr>.Instance.CurrentLovePoint );
	}

	public void SetLovePoint( int lovePoint, int addPoint = 0 ){
		// A zero gain writes the value at once. Otherwise the readout counts from lovePoint -
		// addPoint up to lovePoint: lovePoint 250 with addPoint 100 starts at 150 and ends 3
		// seconds later. A negative addPoint gives an end time already past, so the next update
		// writes lovePoint directly.
		if( addPoint == 0 ){
			this.lovePointText.SetNumber( lovePoint );
			this.flushedLovePointText = true;
		} else {
			this.lovePointStartPoint = lovePoint - addPoint;
			this.lovePointAddPoint = addPoint;
			this.lovePointAnimStartTime = Time.time;
			this.lovePointAnimEndTime = Time.time + LovePointAnimBaseTime * addPoint;
			this.flushedLovePointText = false;

			SingletonMonoBehaviour<SoundEffectMgr>.Instance.StartLovePointGain();
		}
	}

	void updateLovePointAnim(){
		// After the end time the final value is written once and the gain sound stopped; later
		// calls do nothing until a new gain starts.
		if( Time.time > this.lovePointAnimEndTime ){
			if( this.flushedLovePointText == false ){
				this.flushedLovePointText = true;
				this.lovePointText.SetNumber( this.lovePointStartPoint + this.lovePointAddPoint );
				SingletonMonoBehaviour<SoundEffectMgr>.Instance.EndLovePointGain();
			}
			return;
		}
		float sa = Time.time - this.lovePointAnimStartTime;
		float max = this.lovePointAnimEndTime - this.lovePointAnimStartTime;

		float rate = sa/max;
		// Two items spawn on every fixed step until 80% of the duration has passed, so the spawn
		// rate follows the fixed timestep; after that only the number keeps climbing.
		if( rate <= 0.8f ){
			int num = 2;
			for( int i = 0; i < num; i ++ ){
				ResultLovePointAnimItem o = GameObject.Instantiate( this.lovePointPrefab );
				RectTransform rectTr = o.GetComponent<RectTransform>();
				rectTr.SetParent( this.lovePointAnimParent );
				o.transform.localPosition = Vector3.zero;
				o.transform.localScale = Vector3.one;
				this.lovePointList.Add( o );
			}
		}

		// Linear interpolation truncated to int: 1.5 s into a 3 s gain of 100 from 150 gives rate
		// 0.5 and shows 200.
		float t = this.lovePointStartPoint + this.lovePointAddPoint * rate;
		this.lovePointText.SetNumber( (int)t );
	}

	void StopLovePointAnim(){
		// Pushing the end time one second into the past makes the next updateLovePointAnim write
		// the final value if it has not been written yet, so stopping jumps to the total rather
		// than leaving a partial count.
		this.lovePointAnimEndTime = Time.time - 1;
		this.DestroyAllLovePoint();
		SingletonMonoBehaviour<SoundEffectMgr>.Instance.EndLovePointGain();

	}

	public void DestroyLovePoint(ResultLovePointAnimItem item){
		Destroy( item.gameObject );
		this.lovePointList.Remove( item );
	}

	public void DestroyAllLovePoint(){
		foreach( ResultLovePointAnimItem o in this.lovePointList ){
			Destroy( o.gameObject );
		}
		this.lovePointList.Clear();
	}
	
	void initSubPanls(){
		// Each sub-panel gets OnOpenParentPanel before Main is opened.
		foreach( SubPanelBase panel in this.subPanels ){
			panel.OnOpenParentPanel();
		}
		this.OpenSubPanel((int)ResultSubPanelEnum.Main);
	}
	
	public SubPanelBase GetSubPanel(ResultSubPanelEnum type){
		return this.subPanels[(int)type];
	}
	
	public void OnPressOpenSubPanel(int index){
		this.OpenSubPanel(index);
	}
	
	public void OpenSubPanel(int index){
		// No bounds check: an index outside the array throws IndexOutOfRangeException, while the
		// cast to the enum accepts any int.
		SubPanelBase panel = this.subPanels[index];
		this.latestOpenSubPanel = (ResultSubPanelEnum)index;
		panel.OnOpen();
	}
	
	public void OnPressCloseSubPanel(int index){
		this.CloseSubPanel(index);
	}
	
	public void CloseSubPanel(int index){
		SubPanelBase panel = this.subPanels[index];
		panel.OnClose();
	}

	public ResultSubPanelEnum GetCurrentSubPanel(){
		return this.latestOpenSubPanel;
	}

	void SetButtonEnable( Button btn, bool isEnable ){
		btn.interactable = isEnable;
	}
	
	void initScreenShot(){
		// Keeps the frame's height and sets its width to height times the canvas aspect ratio: on
		// a 1920x1080 canvas a frame 400 high becomes about 711 wide.
		Canvas myCanvas = this.GetComponentInParent<Canvas>();
		RectTransform rect = myCanvas.GetComponent<RectTransform>();
		
		float height = this.screenshotParent.rect.height;
		float rateW = rect.rect.width / rect.rect.height;
		
		Rect rectReplace = this.screenshotParent.rect;
		rectReplace.width = height * rateW;
		this.screenshotParent.sizeDelta = new Vector2( rectReplace.width, rectReplace.height );
	}
	
	public void SetScreenShot( Texture2D screenShotTexture ){
		this.screenShotImage.texture = screenShotTexture;
	}

	
	void initMovieGift(){
		SingletonMonoBehaviour<SettingFromWebMgr>.Instance.GetInt( (num) =>{
			// A web setting of 0 hides the movie gift group; other values leave its active state
			// as it was.
			if( num == 0 ){
				this.movieGiftParent.SetActive(false);
			}
            }
        );
	}
	
	
	
	public void SetVisibleMovieGiftButton (bool isActive ){
		this.movieGiftButton.interactable = isActive;
	}
	
	public void OnPressMovieGiftButton(){
		if( this.lockAllButtons ){ return ; }

		SingletonMonoBehaviour<RewardMgr>.Instance.ShowMovieGift();

		OnClickSound();
		this.StopLovePointAnim();
	}
	
	public void OnEndMovieGift( bool canReward ){
		// The button is disabled whether or not the reward was granted.
		this.movieGiftButton.interactable = false;
	}

	
	
	void initFreeGift(){
	}
	
	public void SetFreeGiftTime( int minute, int sec, long ticks ){
		// Positive ticks mean the gift is still cooling down: minute 5 and second 7 are formatted
		// as 05 and 07 into the localized template. The button is interactable only when ticks is
		// zero or less.
		if( ticks > 0 ){
			string word = SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord( DSSLocalize.LocalizeKey.RESULT_FREE_GIFT_REMAIN );
			word = string.Format( word, minute.ToString("00"), sec.ToString("00") );
			this.freeGiftText.text = word;
		} else {
			this.freeGiftText.text = SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord( DSSLocalize.LocalizeKey.RESULT_FREE_GIFT );
		}
		this.freeGiftButton.interactable = ticks <= 0;
	}
	
	public void OnPressFreeGift(){
		if( this.lockAllButtons ){ return ; }

		OnClickSound();
		this.StopLovePointAnim();
		
		// The Gatya sub-panel receives false here and true from OnPressGatya; Main closes before
		// Gatya opens, leaving Gatya recorded in latestOpenSubPanel.
		SingletonMonoBehaviour<RewardMgr>.Instance.GetFreeGift();
		((GatyaSubPanel)this.subPanels[(int)ResultSubPanelEnum.Gatya]).SetCurrentDirectionType( false );
		this.CloseSubPanel((int)ResultSubPanelEnum.Main);
		this.OpenSubPanel((int)ResultSubPanelEnum.Gatya);
	}
	
	void initGatya(){
			this.SetGatyaButtonVisible();
	}
	
	public void SetGatyaButtonVisible(){
		int lovePoint = SingletonMonoBehaviour<ScoreMgr>.Instance.CurrentLovePoint;

		// Example: with a cost of 100 and 70 points, the button is disabled and the
		// remaining-points template is filled with 30.
		bool isActive = lovePoint >= RewardMgr.GatyaCost;
		this.gatyaButton.interactable = isActive;
		
		if( isActive ){
			this.gatyaText.text = SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord(DSSLocalize.LocalizeKey.RESULT_SR_GIFT);
		} else {
			int remain = RewardMgr.GatyaCost - lovePoint;
			string word = SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord(DSSLocalize.LocalizeKey.RESULT_SR_GIFT_REMAIN);
			word = string.Format( word, remain );
			this.gatyaText.text = word;
		}
	}
	
	public void OnPressGatya(){
		if( this.lockAllButtons ){ return ; }

		OnClickSound();
		this.StopLovePointAnim();
		
		SingletonMonoBehaviour<RewardMgr>.Instance.OnDoGatya();
		
		// After OnDoGatya the button state and readout are refreshed from the current total, with
		// no count-up because no gain is passed.
		this.SetGatyaButtonVisible();
		this.SetLovePoint( SingletonMonoBehaviour<ScoreMgr>.Instance.CurrentLovePoint );

		((GatyaSubPanel)this.subPanels[(int)ResultSubPanelEnum.Gatya]).SetCurrentDirectionType( true );
		this.CloseSubPanel((int)ResultSubPanelEnum.Main);
		this.OpenSubPanel((int)ResultSubPanelEnum.Gatya);
	}
	
	
	public void OnPressBackTitle(){
		if( this.lockAllButtons ){ return ; }

		OnClickSound();

		SingletonMonoBehaviour<GameMgr>.Instance.OnInitTitle();
	}

	public void OnPressShareVideoButton(){
		if( this.lockAllButtons ){ return; }

		this.StopLovePointAnim();
		
		Debug.Log( "share Everyplay" );
		SingletonMonoBehaviour<EveryPlayMgr>.Instance.ShowShareModal();
	}
	
	public void OnPressShareSNS(){
		if( this.lockAllButtons ){ return ; }

		this.StopLovePointAnim();
		
		Debug.Log( "share SNS" );
 		// Passes the run distance with two decimals (123.456 becomes 123.46) and the default
 		// screenshot path.
 		SingletonMonoBehaviour<SNSMgr>.Instance.ShareSNS( SingletonMonoBehaviour<ScoreMgr>.Instance.PathedDistance.ToString("0.00"), SingletonMonoBehaviour<ScreenShotMgr>.Instance.GetDefaultTexturePath() );
	}
	
	
	public void OnPressRetry(){
		if( this.lockAllButtons ){ return ; }

		OnClickSound();

		SingletonMonoBehaviour<GameMgr>.Instance.RetryResult();
	}


	void initReviewSubPanel(){
		if( this.checkShowReview() ){
			this.PauseResultDirection();
			this.OpenSubPanel((int)ResultSubPanelEnum.Review);
		}
	}

	public void OnPressReviewButton( SaveMgr.ReviewState state ){
		// Unlike the other button handlers, this one ignores lockAllButtons. Only Reviewed opens
		// the review page; every choice resumes directions and closes Review.
		SingletonMonoBehaviour<SaveMgr>.Instance.SaveReviewState(state);

		switch( state ){
		case SaveMgr.ReviewState.None:
			break;
		case SaveMgr.ReviewState.AskLater:
			break;
		case SaveMgr.ReviewState.Reviewed:
			SingletonMonoBehaviour<UtilityMgr>.Instance.NavigateReviewPage();
			break;
		}

		this.ResumeResultDirection();
		this.CloseSubPanel((int)ResultSubPanelEnum.Review);
	}
	
	private bool checkShowReview(){
		SaveMgr.ReviewState state = SingletonMonoBehaviour<SaveMgr>.Instance.LoadReviewState();
		int playCount = SingletonMonoBehaviour<SaveMgr>.Instance.LoadPlayCount();
		
		switch( state ){

		
		case SaveMgr.ReviewState.None:
		case SaveMgr.ReviewState.AskLater:
			
			// For None or AskLater, subtracting the first count of 5 turns the schedule into
			// multiples of 10: play count 5 gives 0 and shows, 12 gives 7 and does not, 15 gives
			// 10 and shows, and counts below 5 never show. Reviewed never shows.
			playCount-= ReviewPanelShowFirstCount;
			if( playCount < 0 ){
				return false;
			}
			
			return ( playCount ) % ReviewPanelShowCountInterval == 0;

		case SaveMgr.ReviewState.Reviewed:
			return false;
		}
		return false;
	}

	IEnumerator startResultDirection(){
		// Waiting for end of frame lets pauses or queued directions added later in the same frame
		// be seen before the check. Each run of this coroutine opens at most one direction.
		yield return new WaitForEndOfFrame();
		if( this.isPauseResultDirection == false ){
			if( ((ResultDirection)this.subPanels[(int)ResultSubPanelEnum.ResultDirection]).HasDirection() ){
				this.OpenResultDirection();
				((ResultDirection)this.subPanels[(int)ResultSubPanelEnum.ResultDirection]).DequeueDirection();
			}
		}
	}

	void OpenResultDirection(){
		this.OpenSubPanel((int)ResultSubPanelEnum.ResultDirection);
	}

	public void CloseResultDirection(){
		this.CloseSubPanel((int)ResultSubPanelEnum.ResultDirection);
		// Resets the current sub-panel to the main one.
		this.latestOpenSubPanel = ResultSubPanelEnum.Main;
	}

	public void EnQueueResultDirection( List<ResultDirectionType> list ){
		((ResultDirection)this.subPanels[(int)ResultSubPanelEnum.ResultDirection]).EnqueueDirection(list);
	}

	public void PauseResultDirection(){
		this.isPauseResultDirection = true;
		this.pauseRequestCount ++;
	}

	public void ResumeResultDirection(){
		// Resume takes effect only once every pause has been matched; extra resumes push the count
		// below zero, which still counts as released. If directions are queued, the coroutine runs
		// again.
		this.pauseRequestCount --;
		if( this.pauseRequestCount <= 0 ){
			this.isPauseResultDirection = false;
			
			if( ((ResultDirection)this.subPanels[(int)ResultSubPanelEnum.ResultDirection]).HasDirection() ){
				StartCoroutine(this.startResultDirection());
			}

		}
	}
}
