/*
 * Shows one modal question at a time, with either Yes/No buttons or a single OK button, and queues
 * any request that arrives while one is open. Each button runs the caller's action and then
 * CloseDialogue. CloseDialogue hides the dialog and replays the oldest queued request, or hides
 * the background when the queue is empty. Awake must run first because it finds the child objects
 * and creates the queue; a child that is not found is passed over by the null checks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;


public class GUIModalDialogue : MonoBehaviour {
	
	GameObject _background = null;
	GameObject _dialogue = null;

	GameObject _yesnoPanel = null;
	GameObject _okPanel = null;

	Image _imgBackground = null;
	Button _btnYes = null;
	Button _btnNo = null;
	Button _btnOK = null;
	TextMeshProUGUI _txtQuestion = null;

	private void Awake () {

		Transform backgroundTransform = this.transform.FindChild ("Background");
		if (backgroundTransform != null) {
			_background = backgroundTransform.gameObject;
			_imgBackground = _background.GetComponent<Image> ();
		}

        InitializeDialogue();
    }

	public void ShowDialogue(String question, UnityAction yes_action, UnityAction no_action) {
        // 기존 다이얼로그가 열려있는 상태라면
        if (_dialogue != null && _dialogue.activeSelf) {
            // 대기 큐에 추가하여 해당 다이얼로그 종료 후 새로운 다이얼로그를 띄우게끔 한다
            DialogueInfo info = new DialogueInfo();
            info.Message = question;
            info.YesAction = yes_action;
            info.NoAction = no_action;
            // A null OKAction marks this entry as Yes/No when CloseDialogue replays it.
            info.OKAction = null;
            if (this._dialogueQueue != null) {
                this._dialogueQueue.Add(info);
            }
            return;
        }
		
		if (_background != null) {
			_background.SetActive (true);
		}

		if (_imgBackground != null) {
			// Alpha is reset to zero first so the background fades in over 0.1 seconds every time,
			// including when a queued dialog follows directly.
			_imgBackground.canvasRenderer.SetAlpha (0.0f);
			_imgBackground.CrossFadeAlpha (1.0f, 0.1f, false);
		}

		if (_dialogue != null) 
			_dialogue.SetActive (true);

		if (_okPanel != null) 
			_okPanel.SetActive (false);
		
		if (_yesnoPanel != null) 
			_yesnoPanel.SetActive (true);

		if (_btnYes != null) {
			// Old listeners are cleared so a reused button runs only the current request's action.
			// The action is added before CloseDialogue, so a dialog opened by the action goes into
			// the queue and appears as soon as this one closes.
			_btnYes.onClick.RemoveAllListeners ();
			_btnYes.onClick.AddListener (yes_action);
			_btnYes.onClick.AddListener (CloseDialogue);
		}

		if (_btnNo != null) {
			_btnNo.onClick.RemoveAllListeners ();
			_btnNo.onClick.AddListener (no_action);
			_btnNo.onClick.AddListener (CloseDialogue);
		}

		if (_txtQuestion != null) {
			_txtQuestion.SetText (question);
		}
	}

	public void ShowDialogue(String question, UnityAction ok_action) {
        // 기존 다이얼로그가 열려있는 상태라면
        if (_dialogue != null && _dialogue.activeSelf) {
            // 대기 큐에 추가하여 해당 다이얼로그 종료 후 새로운 다이얼로그를 띄우게끔 한다
            DialogueInfo info = new DialogueInfo();
            info.Message = question;
            info.YesAction = null;
            info.NoAction = null;
            // A non-null OKAction is what makes CloseDialogue replay this entry as an OK dialog, so a
            // null action is kept as one that does nothing.
            info.OKAction = ok_action ?? delegate { };
            if (this._dialogueQueue != null) {
                this._dialogueQueue.Add(info);
            }
            return;
        }

        if (_background != null) {
			_background.SetActive (true);
		}

		if (_imgBackground != null) {
			_imgBackground.canvasRenderer.SetAlpha (0.0f);
			_imgBackground.CrossFadeAlpha (1.0f, 0.1f, false);
		}

		if (_dialogue != null) 
			_dialogue.SetActive (true);

		if (_yesnoPanel != null) 
			_yesnoPanel.SetActive (false);
		
		if (_okPanel != null) 
			_okPanel.SetActive (true);

		if (_btnOK != null) {
			_btnOK.onClick.RemoveAllListeners ();
			_btnOK.onClick.AddListener (ok_action);
			_btnOK.onClick.AddListener (CloseDialogue);
		}

		if (_txtQuestion != null) {
			_txtQuestion.SetText (question);
		}
	}

	public void CloseDialogue() {
		if (_dialogue != null) {
			// The dialog is made inactive before the queue is read, so the ShowDialogue call below
			// sees no open dialog and shows the entry at once instead of queueing it again.
			_dialogue.SetActive (false);
		}

        // 만약 대기 큐에 떠있는 다이얼로그가 있으면 꺼내서 실행
        if (this._dialogueQueue != null && this._dialogueQueue.Count > 0) {
            DialogueInfo info = this._dialogueQueue[0];
            // Entries are taken from the front, so queued dialogs appear in the order they were
            // requested.
            this._dialogueQueue.RemoveAt(0);

            // 큐에서 꺼낸 다이얼로그 실행
            if (info.OKAction != null) {
                ShowDialogue(info.Message, info.OKAction);
            }
            else {
                ShowDialogue(info.Message, info.YesAction, info.NoAction);
            }
        }
        else {
            // The background stays up while queued dialogs remain and is hidden only after the
            // last one closes.
            if (_background != null) {
                _background.SetActive(false);
            }
        }
	}

	public bool IsOpenedDialogue() {
		if (_dialogue == null) {
			return false;
		} else {
			// Returns false when no Dialogue child was found.
			return _dialogue.activeSelf;
		}
	}

    #region 다이얼로그 구성요소 초기화
    /// <summary>
    /// One pending request; whether OKAction is set decides which ShowDialogue overload replays it.
    /// </summary>
    private struct DialogueInfo {
        public String Message;
        public UnityAction YesAction;
        public UnityAction NoAction;
        public UnityAction OKAction;
    }

    /// <summary>
    /// 대기 목록
    /// 다이얼로그가 열려있는 상황에서 다이얼로그를 또 요청할 경우 대기 목록에 쌓일 수 있다.
    /// </summary>
    private List<DialogueInfo> _dialogueQueue = null;

    private void InitializeDialogue() {
        _dialogueQueue = new List<DialogueInfo>();

        Transform dialogueTransform = this.transform.FindChild("Dialogue");
        if (dialogueTransform != null)
        {
            _dialogue = dialogueTransform.gameObject;
        }

        Transform yesNoPanel = this.transform.FindChild("Dialogue/YesNo Panel");
        if (yesNoPanel != null)
        {
            _yesnoPanel = yesNoPanel.gameObject;
        }

        Transform yesButton = this.transform.FindChild("Dialogue/YesNo Panel/YES");
        if (yesButton != null)
        {
            _btnYes = yesButton.GetComponent<Button>();
        }

        Transform noButton = this.transform.FindChild("Dialogue/YesNo Panel/NO");
        if (noButton != null)
        {
            _btnNo = noButton.GetComponent<Button>();
        }

        Transform okPanel = this.transform.FindChild("Dialogue/OK Panel");
        if (okPanel != null)
        {
            _okPanel = okPanel.gameObject;
        }

        Transform okButton = this.transform.FindChild("Dialogue/OK Panel/OK");
        if (okButton != null)
        {
            _btnOK = okButton.GetComponent<Button>();
        }

        Transform questionText = this.transform.FindChild("Dialogue/Question");
        if (questionText != null)
        {
            _txtQuestion = questionText.GetComponent<TextMeshProUGUI>();
        }
    }

    #endregion
}
