/*
 * Caps the frame rate at 30, then waits until the asset loader is initialised to switch to the
 * entry scene.
 */
using UnityEngine;

public class SceneMain : SceneObject
{
	private void Start()
	{
		UnityEngine.Application.targetFrameRate = 30;
	}
	
	public override void OnReleaseScene()
	{
		GameObject.Destroy(this);
	}

	private void Update()
	{
		if (AssetLoadManager.IsInit())
		{
			ScrapDollSceneManager.ChangeScene(SceneDefine.ESCENE.eENTRY, true);
		}
	}
}
