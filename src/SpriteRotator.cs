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
			// A random start angle of up to 359 degrees about the spin's axis.
			myTrans.Rotate(rotateSpeed.normalized * UnityEngine.Random.Range(0, 360));
		}
	}
	
	
	private void Update()
	{	
		myTrans.Rotate(rotateSpeed * UnityEngine.Time.deltaTime, space);
	}
}
