/*
 * Draws a platform's reward track. A horizontal gauge fills with the viewer count relative to the
 * last reward's threshold, and up to six reward markers sit along it, with check marks on rewards
 * already earned. UpdateImmediately reads the current platform state and sets everything at once.
 * UpdateProcess is a coroutine that starts from a previous state and grows the gauge frame by
 * frame to the current total, ticking each reward as its threshold is crossed. Both use
 * UpdateRewardInfo for icons and labels, LocateRewards for marker positions and
 * CalculateLastRewardIndex for the total that fills the gauge.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using TMPro;
using UnityEngine.UI;

public class GUIProgressReward : MonoBehaviour {
	
	/// <summary>
	/// UI parts of one reward marker, found under a "Reward N" child.
	/// </summary>
	struct RewardInfo {
		public GameObject Container;
		public GameObject CheckMark;
		public RectTransform RttrContainer;
		public Image IconImage;
		public TextMeshProUGUI ViewerCountText;
		public TextMeshProUGUI RewardCountText;
	}

	RectTransform _rttrProgressGauge;
	List<RewardInfo> _rewards;

	Vector2 _defaultProgressGaugeSize;
	/// <summary>
	/// Each holds the last data record looked up while picking an icon and is replaced on every
	/// lookup.
	/// </summary>
	GameDataEditor.GDEVehicleData _vehicleDataCache;
    GameDataEditor.GDEPlatformData _platformDataCache;
    GameDataEditor.GDEStudioEquipmentData _seqDataCache;

	private void Awake () {
		InitializeRewards ();
		InitializeGauge ();
	}

	/// <summary>
	/// Sets the display to the current platform without animation; nothing changes if the platform
	/// info or data cannot be read.
	/// </summary>
	public void UpdateImmediately() {
		PlatformInfo info;
		if( CoreManager.Instance.GetCurrentPlatformInfo (out info ) == false )
			return ;
		
		var platformData = CoreManager.Instance.GetCurrentPlatformData ();
		if (platformData == null)
			return;

		UpdateRewardInfo (info, platformData);
		LocateRewards (platformData);

		UpdateGaugeImmediately (info, platformData);
	}

	public IEnumerator UpdateProcess(string platform_key, PlatformInfo prev_platform_info) {	
		PlatformInfo info;
		if( CoreManager.Instance.GetCurrentPlatformInfo (out info ) == false )
			yield break;
		
		// Unlike UpdateImmediately, the data comes from platform_key, while the target total still
		// comes from the current platform info.
		var platformData = CoreManager.Instance.GetPlatformData(platform_key);
		if (platformData == null)
			yield break;

		// Markers and check marks are first drawn from prev_platform_info, so rewards reached
		// during the animation stay unticked until the gauge passes them.
		UpdateRewardInfo (prev_platform_info, platformData);
		LocateRewards (platformData);

		if (_rttrProgressGauge == null)
			yield break;

		int index = -1;
		int count = 0;
		// count is the threshold of the last configured reward, which is the viewer total that
		// fills the gauge.
		if (CalculateLastRewardIndex (platformData, out index, out count) == false)
			yield break;

        int currentViewer = prev_platform_info.TotalViewer;
        int nextIndex = CalculateNextRewardIndex(prev_platform_info, platformData);

        // The fill speed starts at 200 viewers per second and grows by 200 each second; at about
        // 60 frames per second the first frame adds round(203.3 × 0.0167) = 3 viewers.
        float speed = 200f;
		while (currentViewer < info.TotalViewer) {	
			speed += 200f * Time.deltaTime;

			int variation = Mathf.RoundToInt (speed * Time.deltaTime);
			currentViewer = Mathf.Min (info.TotalViewer, currentViewer + variation);

			// Width scales from the full width saved in InitializeGauge; 450 of 1,000 viewers on a
			// 600-wide gauge gives 270, and totals past the last threshold stay at full width.
			float ratio = Mathf.Clamp01((float)currentViewer / (float)count);
			float width = _defaultProgressGaugeSize.x * ratio;
			float height = _rttrProgressGauge.sizeDelta.y;

			_rttrProgressGauge.sizeDelta = new Vector2 (width, height);

            // More than one reward can be crossed in a single frame, hence the loop; it ends when
            // nextIndex becomes -1 because no reward is left.
            while (CheckExceedProgressThreshold(platformData, nextIndex, currentViewer))
            {
                // nextIndex is 1-based, hence the -1 for the list. It then moves on to the next
                // pending reward past the count so far, so each passed reward is ticked.
                MarkAchieved(nextIndex - 1);
                prev_platform_info.TotalViewer = currentViewer;
                nextIndex = CalculateNextRewardIndex(prev_platform_info, platformData);
            }

            yield return null;
		}
	}
		
	private void InitializeRewards() {
		// The list holds at most MaxPlatformRewardCount entries.
		_rewards = new List<RewardInfo>(Globals.MaxPlatformRewardCount);

		var sb = ResourceManager.Instance.StringBuilder;
		if (sb == null)
			return;

		for (int i = 0; i < Globals.MaxPlatformRewardCount; ++i) {
			sb.Length = 0;
			sb.AppendFormat ("Reward {0}", (i + 1));

			// Children are named "Reward 1", "Reward 2" and so on. A missing child is skipped, so
			// list position i matches reward i+1 only while every earlier Reward child exists.
			Transform container = this.transform.FindChild (sb.ToString ());
			if (container == null)
				continue;

			RewardInfo reward = new RewardInfo ();
			reward.Container = container.gameObject;
			reward.RttrContainer = container as RectTransform;

			Transform viewCount = container.FindChild ("Count");
			if (viewCount != null) {
				reward.ViewerCountText = viewCount.GetComponent<TextMeshProUGUI> ();
			}

			Transform icon = container.FindChild ("Bubble/Icon");
			if (icon != null) {
				reward.IconImage = icon.GetComponent<Image> ();
			}

			Transform rewardCount = container.FindChild ("Bubble/Count");
			if (rewardCount != null) {
				reward.RewardCountText = rewardCount.GetComponent<TextMeshProUGUI> ();
			}

			Transform checkmark = container.FindChild ("Bubble/Check");
			if (checkmark != null) {
				reward.CheckMark = checkmark.gameObject;
				if (reward.CheckMark != null) {
					// Check marks start hidden; UpdateRewardInfo and MarkAchieved turn them on.
					reward.CheckMark.SetActive (false);
				}
			}

			_rewards.Add (reward);
		}
	}

	private void UpdateRewardInfo(PlatformInfo info, GameDataEditor.GDEPlatformData data) {

		if (data == null)
			return ;

		var sb = ResourceManager.Instance.StringBuilder;

		for (int i = 0; i < _rewards.Count; ++i) {

			RewardInfo reward = _rewards [i];

			int category = 0; 
			int count = 0;
			int rewardCount = 0;
			string rewardKey = string.Empty;
			bool achieved = false;

			// List position i reads the reward fields numbered i+1; positions past the sixth keep
			// count at 0 and are hidden below.
			switch (i) {

			case 0:
				category = data.reward_1_category;
				count = data.reward_1_threshold;
				rewardCount = data.reward_1_int;
				rewardKey = data.reward_1_string;

				achieved = info.AchieveReward1;
				break;

			case 1:
				category = data.reward_2_category;
				count = data.reward_2_threshold;
				rewardCount = data.reward_2_int;
				rewardKey = data.reward_2_string;

				achieved = info.AchieveReward2;
				break;

			case 2:
				category = data.reward_3_category;
				count = data.reward_3_threshold;
				rewardCount = data.reward_3_int;
				rewardKey = data.reward_3_string;

				achieved = info.AchieveReward3;
				break;

			case 3:
				category = data.reward_4_category;
				count = data.reward_4_threshold;
				rewardCount = data.reward_4_int;
				rewardKey = data.reward_4_string;

				achieved = info.AchieveReward4;
				break;

			case 4:
				category = data.reward_5_category;
				count = data.reward_5_threshold;
				rewardCount = data.reward_5_int;
				rewardKey = data.reward_5_string;

				achieved = info.AchieveReward5;
				break;

			case 5:
				category = data.reward_6_category;
				count = data.reward_6_threshold;
				rewardCount = data.reward_6_int;
				rewardKey = data.reward_6_string;

				achieved = info.AchieveReward6;
				break;

			default:
				break;
			}
            
            // A threshold of zero or less means the slot is not used, so its marker is hidden.
            if ( count <= 0 ) {
				if (reward.Container != null) {
					reward.Container.SetActive (false);
				}

				continue;
			}

			if (reward.Container != null) {
				reward.Container.SetActive (true);
			}

			if (reward.IconImage != null) {
				Sprite icon = null;
				switch (category) {
				case (int)RewardCategory.Vehicle:
					// The key is looked up as a data record. An icon is set only when the record
					// has a non-empty Key; otherwise the image gets a null sprite.
					_vehicleDataCache = new GameDataEditor.GDEVehicleData (rewardKey);
					if (_vehicleDataCache != null && !string.IsNullOrEmpty (_vehicleDataCache.Key)) {
						int index = _vehicleDataCache.icon_index;
						icon = ResourceManager.Instance.GetVehicleIcon (index);
					}
					break;

                case (int)RewardCategory.Platform:
                    _platformDataCache = new GameDataEditor.GDEPlatformData(rewardKey);
                    if (_platformDataCache != null && !string.IsNullOrEmpty(_platformDataCache.Key))
                    {
                        int index = _platformDataCache.icon_index;
                        icon = ResourceManager.Instance.GetPlatformIcon(index);
                    }
                    break;

                case (int)RewardCategory.Viewer:
					icon = ResourceManager.Instance.LikeSprite;
					break;

				case (int)RewardCategory.Money:
					icon = ResourceManager.Instance.StarSprite;
					break;

				case (int)RewardCategory.StudioEquipment:
					_seqDataCache = new GameDataEditor.GDEStudioEquipmentData (rewardKey);
					if (_seqDataCache != null && !string.IsNullOrEmpty (_seqDataCache.Key)) {
						var seqType = GameLogicUtility.ConvertToSEQType (_seqDataCache.category);
						int index = _seqDataCache.icon_index;
						icon = ResourceManager.Instance.GetSEQIcon (seqType, index);
					}
					break;

				default:
					icon = null;
					break; 
				}

				reward.IconImage.sprite = icon;
			}

			if (reward.ViewerCountText != null && sb != null) {
				sb.Length = 0;
				// The threshold is shown with group separators in the current culture, so 12000
				// becomes 12,000 where commas are used.
				sb.AppendFormat ("{0:N0}", count);
				reward.ViewerCountText.SetText (sb.ToString ());
			}

			if (reward.RewardCountText != null) {
				
				if (category == (int)RewardCategory.Viewer || category == (int)RewardCategory.Money) { // 하트나 별인 경우에만
					reward.RewardCountText.SetText (rewardCount.ToString("N0"));
				} else {
					// Other categories show no number, and the label is cleared so that text from
					// an earlier call does not stay.
					reward.RewardCountText.SetText (string.Empty);
				}
			}

			if (reward.CheckMark != null) {
				reward.CheckMark.SetActive (achieved);
			}
		}		
	}

	/// <summary>
	/// Turns on the check mark at a 0-based list position; positions outside the list are ignored.
	/// </summary>
	private void MarkAchieved(int reward_index) {
		if (_rewards == null)
			return;

		if (_rewards.Count <= 0)
			return ;

		if (_rewards.Count <= reward_index)
			return;

		RewardInfo reward = _rewards [reward_index];

		if (reward.CheckMark != null) {
			reward.CheckMark.SetActive (true);
		}
	}

	/// <summary>
	/// Places markers along the gauge: the last configured reward at the gauge's right end, and
	/// each earlier one at the share of the gauge that its threshold represents.
	/// </summary>
	private void LocateRewards(GameDataEditor.GDEPlatformData platform_data) {
		if (platform_data == null)
			return;

		if (_rttrProgressGauge == null)
			return;

		int index = -1;
		int count = 0;
		if (CalculateLastRewardIndex (platform_data, out index, out count) == false)
			return;

		if (index < 0 || count <= 0)
			return;
		if (_rewards == null)
			return;
		if (_rewards.Count <= index)
			return;
		
		RewardInfo rewardByLast = _rewards [index];
		if (rewardByLast.RttrContainer != null) {
			// Right end of the full gauge: its anchored x plus the width saved in Awake.
			float x = (_rttrProgressGauge.anchoredPosition.x + _defaultProgressGaugeSize.x);
			float y = rewardByLast.RttrContainer.anchoredPosition.y;
			rewardByLast.RttrContainer.anchoredPosition = new Vector2 (x, y);
		}

		int last = index - 1;
		if (last < 0)
			return;

		for (int i = last; i >= 0; --i) {

			RewardInfo reward = _rewards [i];
			int threshold = 0;

			switch (i) {

			case 5:
				threshold = platform_data.reward_6_threshold;
				break;

			case 4:
				threshold = platform_data.reward_5_threshold;
				break;

			case 3:
				threshold = platform_data.reward_4_threshold;
				break;

			case 2:
				threshold = platform_data.reward_3_threshold;
				break;

			case 1:
				threshold = platform_data.reward_2_threshold;
				break;

			case 0:
				threshold = platform_data.reward_1_threshold;
				break;

			default:
				break;
			}

			Vector2 b = _rttrProgressGauge.anchoredPosition;

			// A threshold of 250 with count 1,000 on a 600-wide gauge puts the marker 150 to the
			// right of the gauge's anchored x; 40 is the smallest x allowed.
			float r = Mathf.Clamp01 ((float)threshold / (float)count);
			float x = Mathf.Max(40f, b.x + (_defaultProgressGaugeSize.x * r));
			float y = reward.RttrContainer.anchoredPosition.y;
			reward.RttrContainer.anchoredPosition = new Vector2 (x, y);
		}
	}

	private void InitializeGauge() {

        Transform gauge = this.transform.FindChild ("Gauge/Current");
		if (gauge != null) {
			_rttrProgressGauge = gauge as RectTransform;

            if ( _rttrProgressGauge != null ) {
                // The size at Awake is taken as the full width, and every later width is a
                // fraction of it.
                _defaultProgressGaugeSize = _rttrProgressGauge.sizeDelta;
            }
		}
	}

	/// <summary>
	/// Sets the width in one step from the current total, using the same ratio as UpdateProcess.
	/// </summary>
	private void UpdateGaugeImmediately(PlatformInfo info, GameDataEditor.GDEPlatformData platform_data) {
		if (_rttrProgressGauge == null)
			return;

		int index = -1;
		int count = 0;
		if (CalculateLastRewardIndex (platform_data, out index, out count) == false)
			return;

        if (count > 0 )
        {
            float ratio = Mathf.Clamp01((float)info.TotalViewer / (float)count);
            float width = _defaultProgressGaugeSize.x * ratio;
            float height = _rttrProgressGauge.sizeDelta.y;

            _rttrProgressGauge.sizeDelta = new Vector2(width, height);
        }
	}

	/// <summary>
	/// Returns the 1-based number of the first reward that has a category above 0, is not achieved
	/// and has a threshold still above TotalViewer, or -1 if there is none. With thresholds 100,
	/// 300 and 600 and 150 viewers, the result is 2.
	/// </summary>
	private int CalculateNextRewardIndex(PlatformInfo info, GameDataEditor.GDEPlatformData data) {
		if (data == null)
			return -1;

		if (info.TotalViewer < data.reward_1_threshold && data.reward_1_category > 0 && !info.AchieveReward1) {
			return 1;
		} else if (info.TotalViewer < data.reward_2_threshold && data.reward_2_category > 0 && !info.AchieveReward2) {
			return 2;
		} else if (info.TotalViewer < data.reward_3_threshold && data.reward_3_category > 0 && !info.AchieveReward3) {
			return 3;
		} else if (info.TotalViewer < data.reward_4_threshold && data.reward_4_category > 0 && !info.AchieveReward4) {
			return 4;
		} else if (info.TotalViewer < data.reward_5_threshold && data.reward_5_category > 0 && !info.AchieveReward5) {
			return 5;
		} else if (info.TotalViewer < data.reward_6_threshold && data.reward_6_category > 0 && !info.AchieveReward6) {
			return 6;
		} else {
			return -1;
		}
	}

	/// <summary>
	/// Searches from reward 6 down for the highest-numbered reward with a positive threshold and
	/// returns its 0-based position and threshold. Thresholds 100, 300 and zero for the rest give
	/// index 1 and count 300. Returns false when no threshold is positive.
	/// </summary>
	private bool CalculateLastRewardIndex(GameDataEditor.GDEPlatformData data, out int index, out int count) {
		index = -1;
		count = 0;

		if (data == null)
			return false;

		if (data.reward_6_threshold > 0) {
			index = 5;
			count = data.reward_6_threshold;
			return true;
		} else if (data.reward_5_threshold > 0) {
			index = 4;
			count = data.reward_5_threshold;
			return true;
		} else if (data.reward_4_threshold > 0) {
			index = 3;
			count = data.reward_4_threshold;
			return true;
		} else if (data.reward_3_threshold > 0) {
			index = 2;
			count = data.reward_3_threshold;
			return true;
		} else if (data.reward_2_threshold > 0) {
			index = 1;
			count = data.reward_2_threshold;
			return true;
		} else if (data.reward_1_threshold > 0) {
			index = 0;
			count = data.reward_1_threshold;
			return true;
		} else {
			return false;
		}
	}

    /// <summary>
    /// True when count has reached the threshold of the reward at 1-based next_index and that
    /// reward has a category above 0; any other next_index, including -1, gives false.
    /// </summary>
    private bool CheckExceedProgressThreshold(GameDataEditor.GDEPlatformData data, int next_index, int count) {
        if (data == null)
            return false;

        switch( next_index ) {
            case 1:
                if (count >= data.reward_1_threshold && data.reward_1_category > 0) return true;
                break;
            case 2:
                if (count >= data.reward_2_threshold && data.reward_2_category > 0) return true;
                break;
            case 3:
                if (count >= data.reward_3_threshold && data.reward_3_category > 0) return true;
                break;
            case 4:
                if (count >= data.reward_4_threshold && data.reward_4_category > 0) return true;
                break;
            case 5:
                if (count >= data.reward_5_threshold && data.reward_5_category > 0) return true;
                break;
            case 6:
                if (count >= data.reward_6_threshold && data.reward_6_category > 0) return true;
                break;

        }

        return false;
    }
}
