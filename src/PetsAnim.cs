/*
 * Fires the Animator's look trigger after a random wait between minLookTime and maxLookTime, but
 * only while the base layer is idle; the timer keeps running elsewhere, so the look fires as soon
 * as idle returns.
 */
using UnityEngine;

public class PetsAnim : MonoBehaviour {
	public float minLookTime = 5;
	public float maxLookTime = 10;
	private Animator anim;
	private float lookTimer;
	private float lookTimeState = 0;
	private int lookHash = Animator.StringToHash("look");
	private int idleStateHash = Animator.StringToHash("Base Layer.idle");

	void Start () {
		anim = GetComponent<Animator>();
		lookTimer = 0;
		lookTimeState = UnityEngine.Random.Range(minLookTime, maxLookTime);
	}
	
	void Update () {
		lookTimer += Time.deltaTime;
		AnimatorStateInfo st = anim.GetCurrentAnimatorStateInfo(0);
		if (lookTimer > lookTimeState && st.nameHash == idleStateHash) {
			anim.SetTrigger(lookHash);
			lookTimeState = UnityEngine.Random.Range(minLookTime, maxLookTime);
			lookTimer = 0;
		}
	}
}
