/*
 * Positions GUI objects at nine screen anchors and scales them against a 480×320 reference layout.
 * getObjectPosition takes an anchor's world point from getScreenPosition at a chosen depth, then
 * moves it inward by half the object's bounds so the whole object stays visible. Anchor points
 * come from projecting viewport corners through a camera found by the name "GUICamera" and cached
 * in a static field.
 */
using UnityEngine;

public class GUIUtil 
{
	public const float originalResolutionWidth = 480;
	public const float originalResolutionHeight = 320;
	
	protected static Camera _guiCamera;
	/// <summary>
	/// Looked up once and then reused; it is looked up again whenever the cached camera compares
	/// equal to null, as happens after its object is destroyed.
	/// </summary>
	protected static Camera guiCamera
	{
		get 
		{
			if(_guiCamera == null)
			{
				_guiCamera = GameObject.Find("GUICamera").GetComponent<Camera>();
			}
			
			return _guiCamera;
		}
	}
	
	/// <summary>
	/// Uses the smaller axis ratio for both axes so proportions hold; e.g. 960×480 gives ratios 2
	/// and 1.5, hence (1.5, 1.5, 1).
	/// </summary>
	public static Vector3 getObjectScale(GameObject gameObjec)
	{
		float scaleX = Screen.width / originalResolutionWidth;
		float scaleY = Screen.height / originalResolutionHeight;
		
		float xScale = 0;
		float yScale = 0;

		if(scaleX <= scaleY)
		{
			xScale = yScale = scaleX;
		}
		else
		{
			xScale = yScale = scaleY;
		}
		
		return new Vector3(xScale, yScale, 1);
	}
	
	/// <summary>
	/// Scales each axis on its own, so unlike getObjectScale it can stretch; x 240 on a 960-wide
	/// screen becomes 480, and z is kept.
	/// </summary>
	public static Vector3 convertPosition(Vector3 position)
	{
		float y = (Screen.height * position.y) / originalResolutionHeight;
		float x = (Screen.width * position.x) / originalResolutionWidth;
			
		return new Vector3(x, y, position.z);
	}
	
	/// <summary>
	/// With useCameraPosition the depth is the GUI camera's z plus 3 plus zPosition, otherwise
	/// zPosition alone; the same value becomes the returned z.
	/// </summary>
	public static Vector3 getObjectPosition(GameObject gameObject, ScreenPosition screenPosition, float zPosition = 0, bool useCameraPosition = true)
	{
		Vector2 pos = getScreenPosition(screenPosition, (useCameraPosition ? guiCamera.transform.position.z + 3 : 0) + zPosition);
		
		//////// SIZE X
		switch (screenPosition) 
		{
			// Renderer width is used when it is positive, and collider width only when the
			// renderer's width is zero; centre anchors get no x shift.
			case ScreenPosition.TopRight:
			case ScreenPosition.MiddleRight:
			case ScreenPosition.BottomRight:
				if(gameObject.renderer.bounds.size.x > 0)
				{
					pos.x -= gameObject.renderer.bounds.size.x/2;
				}
				else if(gameObject.collider)
				{
					if(gameObject.collider.bounds.size.x > 0)
					{
						pos.x -= gameObject.collider.bounds.size.x/2;
					}
				}
				
				break;
			case ScreenPosition.TopLeft:	
			case ScreenPosition.MiddleLeft:
			case ScreenPosition.BottomLeft:
				if(gameObject.renderer.bounds.size.x > 0)
				{
					pos.x += gameObject.renderer.bounds.size.x/2;
				}
				else if(gameObject.collider)
				{
					if(gameObject.collider.bounds.size.x > 0)
					{
						pos.x += gameObject.collider.bounds.size.x/2;
					}
				}
				
				break;
		}
		
		/////// SIZE Y
		switch (screenPosition) 
		{
			// Top anchors move down and bottom anchors move up by half the height, chosen the same
			// way; middle rows stay put.
			case ScreenPosition.TopLeft:
			case ScreenPosition.TopCenter:
			case ScreenPosition.TopRight:
				if(gameObject.renderer.bounds.size.y > 0)
				{
					pos.y -= gameObject.renderer.bounds.size.y/2;
				}
				else if(gameObject.collider)
				{
					if(gameObject.collider.bounds.size.y > 0)
					{
						pos.y -= gameObject.collider.bounds.size.y/2;
					}
				}
				break;
			case ScreenPosition.BottomLeft:
			case ScreenPosition.BottomCenter:
			case ScreenPosition.BottomRight:
				if(gameObject.renderer.bounds.size.y > 0)
				{
					pos.y += gameObject.renderer.bounds.size.y/2;
				}
				else if(gameObject.collider)
				{
					if(gameObject.collider.bounds.size.y > 0)
					{
						pos.y += gameObject.collider.bounds.size.y/2;
					}
				}
				break;
		}
		
		return new Vector3(pos.x, pos.y, (useCameraPosition ? guiCamera.transform.position.z + 3 : 0) + zPosition);
	}
	
	/// <summary>
	/// Viewport (0,0) and (1,1) are projected at the camera-to-depth distance to give the
	/// bottom-left and top-right world corners; centre anchors add half of getScreenSize.
	/// </summary>
	public static Vector2 getScreenPosition(ScreenPosition screenPosition, float objectZPos = 0)
	{
		Vector2 screenPos = Vector2.zero;

		Vector3 minScreen = guiCamera.ViewportToWorldPoint(new Vector3(0,0,Mathf.Abs(guiCamera.transform.position.z - objectZPos)));
		Vector3 maxScreen = guiCamera.ViewportToWorldPoint(new Vector3(1,1,Mathf.Abs(guiCamera.transform.position.z - objectZPos)));
		
		Vector2 screenSize = getScreenSize(objectZPos);
		
		switch (screenPosition) 
		{
			case ScreenPosition.TopLeft:
				screenPos.x = minScreen.x;
				screenPos.y = maxScreen.y;
				break;
			case ScreenPosition.TopCenter:
				screenPos.x = minScreen.x + screenSize.x/2;
				screenPos.y = maxScreen.y;
				break;
			case ScreenPosition.TopRight:
				screenPos.x = maxScreen.x;
				screenPos.y = maxScreen.y;
				break;
			case ScreenPosition.MiddleLeft:				
				screenPos.x = minScreen.x;
				screenPos.y = minScreen.y + screenSize.y/2;
				break;
			case ScreenPosition.MiddleCenter:				
				screenPos.x = minScreen.x + screenSize.x/2;
				screenPos.y = minScreen.y + screenSize.y/2;
				break;
			case ScreenPosition.MiddleRight:
				screenPos.x = maxScreen.x;
				screenPos.y = minScreen.y + screenSize.y/2;
				break;
			case ScreenPosition.BottomLeft:
				screenPos.x = minScreen.x;
				screenPos.y = minScreen.y;
				break;
			case ScreenPosition.BottomCenter:
				screenPos.x = minScreen.x + screenSize.x/2;
				screenPos.y = minScreen.y;
				break;
			case ScreenPosition.BottomRight:
				screenPos.x = maxScreen.x;
				screenPos.y = minScreen.y;
				break;
		}
		
		return screenPos;
	}
	
	/// <summary>
	/// Width is the x span between the top-left and bottom-right corners, and height is the y span
	/// between the bottom-right and top-right corners; distance here is measured from the main
	/// camera.
	/// </summary>
	public static Vector2 getScreenSize(float objectZPos = 0)
	{
		Vector3 minScreen = guiCamera.ViewportToWorldPoint(new Vector3(0,1,Mathf.Abs(Camera.main.transform.position.z - objectZPos)));
		Vector3 maxScreen = guiCamera.ViewportToWorldPoint(new Vector3(1,0,Mathf.Abs(Camera.main.transform.position.z - objectZPos)));
		
		Vector3 maxScreenTemp = guiCamera.ViewportToWorldPoint(new Vector3(1,1,Mathf.Abs(Camera.main.transform.position.z - objectZPos)));
		
		return new Vector2(Mathf.Abs(maxScreen.x - minScreen.x), Mathf.Abs(maxScreen.y - maxScreenTemp.y));
	}
	
	/// <summary>
	/// Projects the top-left and bottom-right viewport corners to world points, then back to pixels
	/// through the main camera at its own z, and returns the absolute span.
	/// </summary>
	public static Vector2 getScreenPixelSize(float objectZPos = 0)
	{
		Vector3 minScreen = guiCamera.ViewportToWorldPoint(new Vector3(0,1,Mathf.Abs(Camera.main.transform.position.z - objectZPos)));
		Vector3 maxScreen = guiCamera.ViewportToWorldPoint(new Vector3(1,0,Mathf.Abs(Camera.main.transform.position.z - objectZPos)));
		
		Vector3 minScreenWorld = Camera.main.WorldToScreenPoint(new Vector3(minScreen.x, minScreen.y, Camera.main.transform.position.z));
		Vector3 maxScreenWorld = Camera.main.WorldToScreenPoint(new Vector3(maxScreen.x, maxScreen.y, Camera.main.transform.position.z));
		
		return new Vector2(Mathf.Abs(maxScreenWorld.x - minScreenWorld.x), Mathf.Abs(maxScreenWorld.y - minScreenWorld.y));
	}
}
