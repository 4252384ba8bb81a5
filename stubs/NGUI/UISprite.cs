// Stand-in for NGUI's UISprite: a HUD/menu sprite kept as plain state (nothing is drawn).
using UnityEngine;

public class UISprite : MonoBehaviour {
	public string spriteName;
	public float fillAmount = 1f;
	public Color color = Color.white;
}
