/*
 * Runs the end-of-round results screen. StartProcess snapshots the current platform info and key,
 * applies this round's progress, posts the viewer score to a ranking server, then starts
 * ResultProcess. ResultProcess reveals the panel after half a second and computes stars after a
 * percentage commission and likes plus a viewer-based bonus. It commits both through CoreManager
 * and fills the texts. It also launches RankingProcess, then plays the reward progress using the
 * earlier snapshot. The POST callback and RankingProcess share _rankingResult and _receiveRanking:
 * the callback fills them and the coroutine polls them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Common;
using Common.ObjectModel;

public class GUIResult : MonoBehaviour
{
	private GameObject _panel;

	private UnityEngine.UI.Button _btnAdsNoCommition;

	private TMPro.TextMeshProUGUI _txtViewerCount;

	//-----------------------------------
	private TMPro.TextMeshProUGUI _txtRanking;
	private TMPro.TextMeshProUGUI _txtRankingVariation;

	//-----------------------------------
	private TMPro.TextMeshProUGUI _txtStarBase;
	private TMPro.TextMeshProUGUI _txtStarCommissionTitle;
	private TMPro.TextMeshProUGUI _txtStarCommission;
	private TMPro.TextMeshProUGUI _txtStarFinal;

	private TMPro.TextMeshProUGUI _txtLikeBase;
	private TMPro.TextMeshProUGUI _txtLikeBonus;
	private TMPro.TextMeshProUGUI _txtLikeBonusTitle;
	private TMPro.TextMeshProUGUI _txtLikeFinal;

	//-----------------------------------
	private GUIProgressReward _ctrlReward;

	//-----------------------------------
	private int _originalStarCount;
	/// <summary>
	/// Stars removed by the commission, rounded down. ResultProcess stores it for display.
	/// </summary>
	private int _starCommission;

	//-----------------------------------
	private string _prevPlatformKey;
	/// <summary>
	/// Captured before ProcessPlatformProgress, so the reward animation can compare the earlier
	/// state with the updated one.
	/// </summary>
	private PlatformInfo _prevPlatformInfo;

	//-----------------------------------
	private Dictionary<string, string> _wwwContainer;
	// Ranking
	private RankingResultInfo _rankingResult;
	/// <summary>
	/// Set to true by the POST callback. RankingProcess waits on it for at most two seconds.
	/// </summary>
	private bool _receiveRanking;

	//---------------------------------------------------------------------

	private void Awake()
	{
		// Reused for each POST. SendMyScore returns early if this is null, so StartProcess must
		// not run before Awake.
		_wwwContainer = new Dictionary<string, string>();

		Transform tfmPanel = transform.FindChild("Panel");
		if(tfmPanel != null)
		{
			_panel = tfmPanel.gameObject;
		}

		// Viewer
		Transform tfmViewerCnt = transform.FindChild("Panel/Viewer/Count");
		if(tfmViewerCnt != null)
		{
			_txtViewerCount = tfmViewerCnt.GetComponent<TMPro.TextMeshProUGUI>();
		}

		// Reward
		Transform tfmProgress = transform.FindChild("Panel/Progress");
		if(tfmProgress != null)
		{
			_ctrlReward = tfmProgress.GetComponent<GUIProgressReward>();
		}

		// AD
		Transform tfmBtnAds = transform.FindChild("Panel/Button Ads");
		if(tfmBtnAds != null)
		{
			_btnAdsNoCommition = tfmBtnAds.GetComponent<UnityEngine.UI.Button>();
			if(_btnAdsNoCommition != null)
			{
				_btnAdsNoCommition.onClick.AddListener(() =>
				{
				});
			}
		}

		// Each initializer returns early if its subtree is missing. The fields then stay null and
		// ResultProcess skips those texts.
		InitializeRankingPanel();
		InitializeStarPanel();
		InitializeLikePanel();
	}

	//---------------------------------------------------------------------

	private void InitializeRankingPanel()
	{
		Transform tfmRanking = transform.FindChild("Panel/Ranking");
		if(tfmRanking == null) return;

		// Count
		Transform tfmCount = tfmRanking.FindChild("Count");
		if(tfmCount != null)
		{
			_txtRanking = tfmCount.GetComponent<TMPro.TextMeshProUGUI>();
		}

		// Variation
		Transform tfmVariation = tfmRanking.FindChild("Variation");
		if(tfmVariation != null)
		{
			_txtRankingVariation = tfmVariation.GetComponent<TMPro.TextMeshProUGUI>();
		}
	}


	// To Star
	private void InitializeStarPanel()
	{
		Transform tfmStar = transform.FindChild("Panel/Star");
		if(tfmStar == null) return;

		// Base
		Transform tfmBaseCnt = tfmStar.FindChild("Income/Base/Count");
		if(tfmBaseCnt != null)
		{
			_txtStarBase = tfmBaseCnt.GetComponent<TMPro.TextMeshProUGUI>();
		}

		// Commission
		Transform tfmMalCnt = tfmStar.FindChild("Commission/Count");
		if(tfmMalCnt != null)
		{
			_txtStarCommission = tfmMalCnt.GetComponent<TMPro.TextMeshProUGUI>();
		}

		// Title
		Transform tfmMalTtl = tfmStar.FindChild("Commission/Title");
		if(tfmMalTtl != null)
		{
			_txtStarCommissionTitle = tfmMalTtl.GetComponent<TMPro.TextMeshProUGUI>();
		}

		// Count
		Transform tfmResCnt = tfmStar.FindChild("Result/Count");
		if(tfmResCnt != null)
		{
			_txtStarFinal = tfmResCnt.GetComponent<TMPro.TextMeshProUGUI>();
		}
	}


	// To Like
	private void InitializeLikePanel()
	{
		Transform tfmLike = transform.FindChild("Panel/Like");
		if(tfmLike == null) return;

		// Base
		Transform tfmBaseCnt = tfmLike.FindChild("Income/Base/Count");
		if(tfmBaseCnt != null)
		{
			_txtLikeBase = tfmBaseCnt.GetComponent<TMPro.TextMeshProUGUI>();
		}

		// Bonus
		Transform tfmBonusCnt = tfmLike.FindChild("Income/Bonus/Count");
		if(tfmBonusCnt != null)
		{
			_txtLikeBonus = tfmBonusCnt.GetComponent<TMPro.TextMeshProUGUI>();
		}

		// Title
		Transform tfmBonusTtl = tfmLike.FindChild("Income/Bonus/Title");
		if(tfmBonusTtl != null)
		{
			_txtLikeBonusTitle = tfmBonusTtl.GetComponent<TMPro.TextMeshProUGUI>();
		}

		// Count
		Transform tfmResCnt = tfmLike.FindChild("Result/Count");
		if(tfmResCnt != null)
		{
			_txtLikeFinal = tfmResCnt.GetComponent<TMPro.TextMeshProUGUI>();
		}
	}

	//---------------------------------------------------------------------

	private void SendMyScore()
	{
		if(_wwwContainer == null) return;

		PlatformInfo info;
		if(CoreManager.Instance.GetCurrentPlatformInfo(out info) == false) return;

		GameDataEditor.GDEPlatformData platform = CoreManager.Instance.GetCurrentPlatformData();
		if(platform == null) return;

		// Cleared so RankingProcess waits for this request's reply rather than acting on an
		// earlier one.
		_rankingResult = null;
		_receiveRanking = false;

		// POST Member
		_wwwContainer.Clear();
		_wwwContainer.Add("leaderboard", platform.lb_name);
		_wwwContainer.Add("userid", CoreManager.Instance.UUID);
		// info is read after StartProcess has already called ProcessPlatformProgress.
		_wwwContainer.Add("score", info.TotalViewer.ToString());

		// Send POST
		string url = "http://ranking.example:3000/ranking/add";
		CoreManager.Instance.Post(url, _wwwContainer, (text) =>
		{
			// TypeNameHandling.None keeps any "$type" metadata in the response from choosing the
			// deserialized type.
			Newtonsoft.Json.JsonSerializerSettings jss = new Newtonsoft.Json.JsonSerializerSettings(){ TypeNameHandling = Newtonsoft.Json.TypeNameHandling.None };
			_rankingResult = Newtonsoft.Json.JsonConvert.DeserializeObject<RankingResultInfo>(text, jss);
			// The flag is set even when deserialization returns null. RankingProcess then stops
			// waiting and exits on the null result. If deserialization throws, the flag stays
			// false and the wait runs out after two seconds.
			_receiveRanking = true;
		});
	}

	//---------------------------------------------------------------------

	public void StartProcess()
	{
		// Order matters here: the snapshot must come before ProcessPlatformProgress changes the
		// platform state.
		CoreManager.Instance.GetCurrentPlatformInfo(out _prevPlatformInfo);
		_prevPlatformKey = CoreManager.Instance.CurrentPlatformKey;

		CoreManager.Instance.ProcessPlatformProgress(GameManager.Instance.CurrentViewerCount);
		SendMyScore();

		StartCoroutine(ResultProcess());
	}

	private IEnumerator ResultProcess()
	{
		if(_panel == null) yield break;

		_panel.SetActive(false);
		yield return new WaitForSeconds(0.5F);

		_panel.SetActive(true);

		System.Text.StringBuilder sb = ResourceManager.Instance.StringBuilder;

		// Viewer Count
		int viewerCount = GameManager.Instance.CurrentViewerCount;

		// Commission
		float commission = CoreManager.Instance.CalculatePlatformCommission();

		// Star
		int baseStarCount = GameManager.Instance.CurrentStarCount;
		_originalStarCount   = baseStarCount;
		// Commission is a percentage. For example, 1234 stars at 15 gives 1234 × 15 × 0.01 =
		// 185.1, floored to 185, leaving 1049.
		_starCommission = Mathf.FloorToInt(_originalStarCount * commission * 0.01F);
		// Max keeps the result from going below zero when the commission is over 100%.
		int finalStar = Mathf.Max(0, _originalStarCount - _starCommission);

		// Like Bonus
		int originalLikeCount  = GameManager.Instance.CurrentLikeCount;
		UserStatusType stype   = UserStatusType.Like_Result_Bonus;
		float viewerBonusStat  = CoreManager.Instance.GetUserStatus(stype);
		// The bonus is a percentage of viewers, rounded up. For example, 250 viewers at 3.5 gives
		// 8.75, which becomes 9.
		int   likeBonus        = Mathf.CeilToInt(viewerCount * (viewerBonusStat * 0.01F));
		int   finalLike        = originalLikeCount + likeBonus;

		// The totals are committed before any text is shown, so the values are saved even if the
		// screen is left early.
		CoreManager.Instance.UpdateStar(finalStar, true);
		CoreManager.Instance.UpdateLike(finalLike, true);

		// Set Viewer
		if(_txtViewerCount != null)
		{
			_txtViewerCount.SetText(viewerCount.ToString("N0"));
		}

		yield return null;
		// Started without being awaited, so the star and like texts fill in while the ranking
		// reply is still pending.
		StartCoroutine(RankingProcess());
		yield return null;

		// Star
		if(_txtStarBase != null)
		{
			_txtStarBase.SetText(baseStarCount.ToString("N0"));
		}
		if(_txtStarCommissionTitle != null && sb != null)
		{
			string title = I2.Loc.ScriptLocalization.Get("Common/commission");
			sb.Length = 0;
			// The cast truncates the commission and D2 pads it: 7.9 becomes "07".
			sb.AppendFormat("{0} ({1:D2}%)", title, (int)commission);
			_txtStarCommissionTitle.SetText(sb.ToString());
		}
		if(_txtStarCommission != null && sb != null)
		{
			sb.Length = 0;
			sb.AppendFormat("-{0:N0}", _starCommission);
			_txtStarCommission.SetText(sb.ToString());
		}

		if(_txtStarFinal != null)
		{
			_txtStarFinal.SetText(finalStar.ToString("N0"));
		}


		// Like
		if(_txtLikeBase != null)
		{
			_txtLikeBase.SetText(originalLikeCount.ToString("N0"));
		}
		if(_txtLikeBonus != null && sb != null)
		{
			sb.Length = 0;
			sb.AppendFormat("+{0:N0}", likeBonus);
			_txtLikeBonus.SetText(sb.ToString());
		}
		if(_txtLikeBonusTitle != null && sb != null)
		{
			string title = I2.Loc.ScriptLocalization.Get("InGame/res_viewer_bonus");
			sb.Length = 0;
			// F1 keeps one decimal, e.g. 3.5 becomes "3.5". The size tag is TextMeshPro rich text
			// that shrinks the percentage.
			sb.AppendFormat("{0} <size=-3>({1:F1}%)</size>", title, viewerBonusStat);
			_txtLikeBonusTitle.SetText(sb.ToString());
		}
		if(_txtLikeFinal != null)
		{
			_txtLikeFinal.SetText(finalLike.ToString("N0"));
		}

		// Process for Reward
		yield return null;

		if(_ctrlReward != null)
		{
			// Waits for the reward progress to finish before the ad roll.
			yield return StartCoroutine(_ctrlReward.UpdateProcess(_prevPlatformKey, _prevPlatformInfo));
		}

		// Show Interstitial Ad
		if(UnityEngine.Random.Range(0, 100) < 30)
		{
			CoreManager.Instance.ProcessInterstitialAd();
		}
	}

	private IEnumerator RankingProcess()
	{
		// wait response, for two seconds at most
		float timeElapsed = 0.0f;
		// Polls once per frame. The loop ends early as soon as the POST callback sets the flag.
		while(_receiveRanking == false && timeElapsed < 2f)
		{
			timeElapsed += Time.deltaTime;
			yield return null;
		}

		// On a timeout or a null parse the ranking texts are left unchanged.
		if(_rankingResult == null) yield break;

		// Get last Ranking from Preference
		PlatformInfo info;
		if(CoreManager.Instance.GetCurrentPlatformInfo(out info) == false) yield break;

		// The previous rank is read before UpdateCurrentPlatformRanking overwrites it.
		int lastRanking    = info.CurrentRanking;
		// The displayed rank is the returned value plus one, so 0 is shown as #1.
		int currentRanking = _rankingResult.Ranking + 1;
		CoreManager.Instance.UpdateCurrentPlatformRanking(currentRanking);

		System.Text.StringBuilder sb = ResourceManager.Instance.StringBuilder;

		// Ranking Text
		if(_txtRanking != null && sb != null)
		{
			sb.Length = 0;
			sb.AppendFormat("#{0}", currentRanking);
			_txtRanking.SetText(sb.ToString());
		}

		// Variation Ranking
		if(_txtRankingVariation != null && sb != null)
		{
			// A positive value means the rank number went down. For example, last 12 and now 9
			// gives 3. A lastRanking of 0 or less counts as no change.
			int variation = lastRanking > 0 ? (lastRanking - currentRanking) : 0;
			sb.Length = 0;
			if(variation >= 0)
			{
				// Zero and improvements share sprite 14, and drops use sprite 13. Only the
				// magnitude is printed.
				sb.AppendFormat("<sprite=14> {0}", Mathf.Abs(variation));
			}
			else
			{
				sb.AppendFormat("<sprite=13> {0}", Mathf.Abs(variation));
			}
			_txtRankingVariation.SetText(sb.ToString());
		}
	}

}
