/*
 * Provides a debug panel whose buttons mostly call straight into singleton managers or the
 * ResultPanel, covering save reset, love points, player position, unlocks, gifts and language. The
 * toggleable DebugParent group starts hidden every time the panel opens, and the hide button
 * closes the whole panel.
 */
using UnityEngine;

public class DebugPanel : GUIPanel {
	
	[SerializeField]
	GameObject DebugParent = null;

	public override void OnOpen(){
		base.OnOpen();
		// Hidden on each open so the debug controls appear only after the show button toggles
		// them.
		this.DebugParent.SetActive(false);
	}

	public void OnPressShowButton(){
		this.DebugParent.SetActive(!this.DebugParent.activeSelf);
	}
	
	public void OnPressHideButton(){
		this.CloseSelf();
	}
	
	public void OnPressDelSaveButton(){
		SingletonMonoBehaviour<SaveMgr>.Instance.ResetSave();
	}

	public void OnPressAddLP500(){
		SingletonMonoBehaviour<ScoreMgr>.Instance.OnRewardLovePoint( 500 );
	}

	public void OnPressDead(){
		Player player = SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayer();
		if( player ){
			// Sets the player's world position to three units above the origin, (0, 3, 0); nothing
			// happens when no player is returned.
			player.transform.position = Vector3.up * 3;
		}
	}

	public void OnPressUnlockBikeAndDriverk(){
		// The same index goes to SetDriverUnlock and SetPlayerUnlock, so both are bounded by the
		// human parameter count; a count of zero unlocks nothing.
		for( int i=0; i<SingletonMonoBehaviour<PlayerParamMgr>.Instance.GetHumanParamCount(); ++i ){
			SingletonMonoBehaviour<PlayerMgr>.Instance.SetDriverUnlock(i);
			SingletonMonoBehaviour<PlayerMgr>.Instance.SetPlayerUnlock(i);
		}
	}
	
	public void OnPressFreeGiftButton(){
		SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().OnPressFreeGift();

	}
	
	public void OnPressUnlockFreeGiftButton(){
		SingletonMonoBehaviour<RewardMgr>.Instance.DEBUG_UnlockFreeGiftButton();
	}
	
	
	public void OnPressMovieGiftButton(){
		SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().OnPressMovieGiftButton();
	}
	
	
	public void OnPressUnLockMovieGiftButton(){
		SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().SetVisibleMovieGiftButton(true);
	}

	public void OnPressSetLanguage( int num ){
		// The integer is cast to LanguageType without a range check, so a value that is not a
		// defined member still casts without error.
		SingletonMonoBehaviour<LocalizeMgr>.Instance.SetLanguageType( (LanguageType)num );
	}

	public void OnPressMove1000m(){
		SingletonMonoBehaviour<PlayerMgr>.Instance.DEBUG_FoceMovePlayer( 1000 );
	}
}
