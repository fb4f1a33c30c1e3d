using UnityEngine.AI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TouchManager : MonoBehaviour
{
	Vector2 touch_pos = new Vector2(-1000, -1000);

	// 기기 터치로 움직이는 방패는 따로 작동하는 방패면
	// 공이 방패에 부딪힐 때 위치가 틀리게 됬기 때문에 터치로 움직이는 방패를 따로 구현해야 됨.
	Vector3 prev_touch_pos = new Vector3(0, 0, -20000);

	Vector3 shield_pos;

	public LayerMask clickableLayer;
	public GameObject shield;
	public GameObject hero;
	public GameManager gameManager;
	private bool stopped_touch;

	// Use this for initialization
	void Start()
	{
		shield_pos = shield.transform.position;

		// These layer pairs are ignored globally, for every object on those layers, not just the
		// shield.
		Physics.IgnoreLayerCollision(10, 11);
		Physics.IgnoreLayerCollision(10, 13);

		Physics.IgnoreLayerCollision(11, 12);
		Physics.IgnoreLayerCollision(13, 12); // 히어로
	}
	void FixedUpdate()
	{
		if (GameManager.state == (int)GameState.PLAY &&
			((Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Began) || Input.GetMouseButton(0))) {
			stopped_touch = false;
			touch_pos = Input.GetMouseButton(0) ? Input.mousePosition : Input.GetTouch(0).position;


			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(touch_pos), out hit, 50, clickableLayer.value)) {
				if (hit.collider.gameObject.tag == "TouchPlane") {
					Vector3 point = hit.point;
					// A z below -10000 means "no previous point". The first hit only records the
					// point, so the shield does not jump.
					if (prev_touch_pos.z < -10000) {
						prev_touch_pos = point;
					} else {
						float floatingU = shield.GetComponent<Rigidbody> ().velocity.y;
						shield.GetComponent<Rigidbody> ().velocity = new Vector3 (0, floatingU, 0);
						shield_pos = shield.transform.position;

						Vector3 diff = point - prev_touch_pos;
						// Velocity is the drag distance per physics step times 50; for example, a
						// 0.1-unit move gives 5 units per second. The vertical velocity is kept.
						shield.GetComponent<Rigidbody> ().velocity = new Vector3 (diff.x * 50, floatingU, diff.z * 50);
						prev_touch_pos = point;
					}
				}
			}
		} else {
			// Resetting the marker makes the next touch start a fresh drag.
			prev_touch_pos = new Vector3 (0, 0, -20000);

			// 터치가 멈췄을 때 방패를 영웅과 같은 속도로 움직이게 함.
			// 영웅의 z축 속도 가져옴. 
			float vz = hero.GetComponent<NavMeshAgent> ().velocity.z;

			// 방패의 x축은 영향을 받지 말아야 함.

			// 방패의 y축은 영향을 받지 말아야 함. 예) 떠있는 블록 같은 게 있을 떄
			float floatingU = shield.GetComponent<Rigidbody> ().velocity.y;

			// 방패에 영웅의 속도를 재할당. 
			shield.GetComponent<Rigidbody> ().velocity = new Vector3 (0, floatingU, vz);
		}

		Vector3 pos = shield.transform.position;
		// The shield is clamped to x between -4 and 4 and to z between 2 units behind and 20 units
		// ahead of the hero. For example, with the hero at z = 100, the shield's z stays between
		// 98 and 120. Velocity is left unchanged.
		if (shield.transform.position.x < -4.0f) {
			shield.GetComponent<Rigidbody>().position = new Vector3(-4.0f, pos.y, pos.z);
		}
		if (shield.transform.position.x > 4.0f) {
			shield.GetComponent<Rigidbody>().position = new Vector3(4.0f, pos.y, pos.z);
		}
		// Re-read from the Rigidbody so the z clamps keep any x clamp just applied.
		pos = shield.GetComponent<Rigidbody>().position;
		if (shield.transform.position.z < hero.transform.position.z - 2.0f) {
			shield.GetComponent<Rigidbody>().position = new Vector3(pos.x, pos.y, hero.transform.position.z - 2.0f);
		}
		if (shield.transform.position.z > hero.transform.position.z + 20.0f) {
			shield.GetComponent<Rigidbody>().position = new Vector3(pos.x, pos.y, hero.transform.position.z + 20.0f);
		}

    }
}
