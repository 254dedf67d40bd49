/*
 * Steps through numbered intro scenes one by one, showing a scene, waiting a second, then
 * revealing the next button until OnClickNext is pressed. Awake finds the button and maps each
 * child of "Scenes" by its name read as a page number. A caller runs IntroProcess as a coroutine,
 * and OnClickNext sets the shared _next flag that releases each wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 게임 플레이 처음에 보이는 튜토리얼 GUI
/// </summary>
public class GUIIntro : MonoBehaviour {

	private GameObject _nextButton = null;

	private int _page = 0;
	private int _maxPage = 0;
	private bool _next = false;

	private GameObject _currentScene = null;
    private Dictionary<int, GameObject> _introScenes;

	private void Awake()
	{
		_next = false;
		_currentScene = null;

		Transform buttonTransform = this.transform.FindChild("Button");
		if (buttonTransform != null)
		{
			_nextButton = buttonTransform.gameObject;
		}

		InitializeIntroScenes();
	}

    private void InitializeIntroScenes() {
        _introScenes = new Dictionary<int, GameObject>();

        Transform scenes = this.transform.FindChild("Scenes"); 
        if( scenes == null )
            return;

		for (int i = 0; i < scenes.childCount; ++i)
        {
            Transform scene = scenes.GetChild(i);
            if (scene == null)
                continue;

            int page = 0;
            // A child whose name is not an integer is left out of the map; a child named "3"
            // becomes page 3.
            if (!int.TryParse(scene.name, out page))
                continue;

            _introScenes.Add(page, scene.gameObject);
        }

        _page = 1;
        _maxPage = scenes.childCount;
    }
	
	public void OnClickNext() {
		_next = true;

		if (_nextButton != null) {
			_nextButton.SetActive (false);
		}
	}

	public IEnumerator IntroProcess()
	{
        if (_introScenes == null)
			yield break;

		if (_nextButton == null)
			yield break;

		while (_page <= _maxPage) {
            GameObject currentScene;
            // The loop stops at the first page number with no scene, so pages must run 1, 2, 3
            // with no gaps.
            if (!_introScenes.TryGetValue(_page, out currentScene))
				break;

			if (_currentScene != null) 
                _currentScene.SetActive (false);
			
            if (currentScene != null)
            {
                _currentScene = currentScene;
                _currentScene.SetActive(true);
            }

			// The button stays hidden for one second after each scene appears; OnClickNext hides
			// it again.
			yield return new WaitForSeconds (1f);

			if (_nextButton != null)
				_nextButton.SetActive (true);

			yield return StartCoroutine(WaitUntilNextTouched());

			_page++;
			// Clearing _next makes the next page wait for a new click.
			_next = false;
		}
	}

	private IEnumerator WaitUntilNextTouched() {
		while (!_next) 
			yield return null;
	}
}
