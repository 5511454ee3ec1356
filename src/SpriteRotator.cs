/// <summary>
/// Spins its transform every frame at rotateSpeed degrees per second around the chosen space.
/// </summary>
public class SpriteRotator : UnityEngine.MonoBehaviour 
{
	private UnityEngine.Transform myTrans;
	[UnityEngine.SerializeField]
	private UnityEngine.Vector3 rotateSpeed = new UnityEngine.Vector3(0f, 0, -360f);
	[UnityEngine.SerializeField]
	private bool randomOffset;
	[UnityEngine.SerializeField]
	private UnityEngine.Space space;

	private void Start() 
	{
		myTrans = transform;

		if (randomOffset)
		{
			// The random start offset scales the whole speed vector, so with the default (0, 0,
			// -360) it turns by up to 359 × 360 degrees about Z.
			myTrans.Rotate(rotateSpeed * UnityEngine.Random.Range(0, 360));
		}
	}
	
	
	private void Update()
	{	
		myTrans.Rotate(rotateSpeed * UnityEngine.Time.deltaTime, space);
	}
}
