using UnityEngine;

// 월드 좌표에 고정되는 아이템을 표현하기 위한 스크립트 ( Canvas 3D를 기준으로 하며, Stackroot 이펙트 등이 표현됨 )
public class GUIFloating : ObjectPoolEntry
{
	/// <summary>
	/// LifeTime of zero or less means the label never expires on its own; only a positive value
	/// makes Update count time.
	/// </summary>
	[HideInInspector] public float LifeTime; // 메모리 풀을 이용하기 때문에, 아이템의 수명을 설정할 수 있음
	[HideInInspector] public Vector3 Position;
    [HideInInspector] public Vector2 Offset;

	RectTransform _rttr;
	float _timeElapsed;

	protected override void Awake () {
		base.Awake();

		_rttr = transform as RectTransform;
	}

	void Update(){
		if (LifeTime > 0f) {
			_timeElapsed += Time.deltaTime;

			// The comparison is strictly greater. Returning after handing the object back keeps
			// the rest of this frame's Update from running on a pooled object.
			if (_timeElapsed > LifeTime) {
				ObjectPoolManager.Instance.ReturnGameObject (gameObject);
				return;
			}
		}

	}

    #region Update vs. LateUpdate
    /*
    월드 좌표 위치를 캔버스 로컬 좌표로 변환하는 연산은
    카메라 움직임에 따라 갱신되어야 하므로 LateUpdage에 처리해주는게 제격
    
    참고로 LateUpdate는 일반 Update 함수에서 모든 행동 패턴이 끝난 다음('순서가 명시되지 않은' 모든 Update 함수가 처리된 다음) 
    호출되는 함수이다, 무슨 행동을 하던간에 모든 행동이 끝난 다음 어떠한 처리가 가능하다는 의미 따라서 카메라 같은 경우도 캐릭터가 실제로 
    이동을 완료한 다음에 따라가게 된다

    단점 Update와 LateUpdate가 혼합되어 나타나는 경우는 그리 많지 않음. 그런데 그런 경우, LateUpdate는 Update의 실행순서에 강제성이 부여된다
    해결 방법 실행순서가 중요하지 않다는 전제 하에서만 LateUpdate를 쓰는 거다
    */   
    #endregion

    void LateUpdate () {

		RectTransform canvas = UIManager.Instance.RttrCanvas3D;
		Vector2 screenPos = RectTransformUtility.WorldToScreenPoint (Camera.main, this.Position); //3d좌표를 화면좌표로 변환
		Vector2 canvasLocalPos = Vector2.zero;
		// The camera argument is null, so the canvas is treated as screen-space overlay. If the
		// point cannot be mapped, the label keeps last frame's position. Offset is added in canvas
		// units after the conversion.
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle (canvas, screenPos, null, out canvasLocalPos)) { //레스트 트랜스폼일때 hub 캔버스 일때<화면 좌표> 캔버스가 일렉스 카메라일때 렌더카메라 <카메라 좌표>

			_rttr.localPosition = new Vector3 (canvasLocalPos.x + Offset.x, canvasLocalPos.y + Offset.y, 0f);
		}
	}
    
    // 풀에서 활성화될 때 호출됨
    public override void OnUsed( Transform parent ) {
		base.OnUsed( parent );

		// Pooled instances are reused, so without this reset a recycled label would expire early.
		_timeElapsed = 0f;

        // Same placement as LateUpdate, done at once so a reused label does not keep its previous
        // spot. Position and Offset must already be set when the pool calls OnUsed.
        RectTransform canvas = UIManager.Instance.RttrCanvas3D;
        Vector2 screenPos = RectTransformUtility.WorldToScreenPoint( Camera.main, this.Position ); //3d좌표를 화면좌표로 변환
        Vector2 canvasLocalPos = Vector2.zero;
        if ( RectTransformUtility.ScreenPointToLocalPointInRectangle( canvas, screenPos, null, out canvasLocalPos ) ) { //레스트 트랜스폼일때 hub 캔버스 일때<화면 좌표> 캔버스가 일렉스 카메라일때 렌더카메라 <카메라 좌표>
            _rttr.localPosition = new Vector3( canvasLocalPos.x + Offset.x, canvasLocalPos.y + Offset.y, 0f );
        }
    }
}
