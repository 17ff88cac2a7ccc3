/*
 * Builds a share message from a localized format string filled with the score and a link, and
 * passes it with an optional image path to SocialConnector.Share.
 */
using UnityEngine;

public class SNSMgr : ManagerBase<SNSMgr>
{
	///<summary>
	///スクリーンショットを共有する
	///</summary>
	public void ShareSNS(string Score, string imagePath = null)
	{
	    string shareText = SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord(DSSLocalize.LocalizeKey.SHARE_TEXT);
	    shareText = string.Format(shareText, Score, "http://google.com/");
		share(shareText, string.Empty, imagePath);
	}

	private void share(string text, string url, string imagePath = null)
	{
		SocialConnector.Share(text, url, imagePath);
	}
}
