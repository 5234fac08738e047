using UnityEngine;

/// <summary>
/// Its Update methods are empty; OnUpdate and OnFixedUpdate are public for a caller to drive.
/// </summary>
public class SceneBase : def
{
	void Start()
	{
	}
	
	void Update()
	{
	}

	/// <summary>
	/// OnUpdate
	/// </summary>
	public void OnUpdate()
	{
	}
	
	/// <summary>
	/// OnFixedUpdate
	/// </summary>
	public void OnFixedUpdate()
	{
	}
}
