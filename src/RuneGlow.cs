/*
 * Fades a sprite's color in and out in a loop, with the color chosen per symbol type from
 * inspector fields; Start and Clear reset it to transparent white.
 */
using UnityEngine;
using Assets.zScripts;

public class RuneGlow : MonoBehaviour
{
	public Color Sun;
	public Color Moon;
	public Color Star;
	public Color Dark;
	public Color Copy;
	public Color Sub;
	public Color NearDisable;
	SpriteRenderer renderer;
	public LeanTweenType EaseType = LeanTweenType.easeInOutQuad;

	void Start()
	{
		if (null == renderer) 
		{
			renderer = GetComponent<SpriteRenderer> ();
		}
		renderer.color = new Color (1, 1, 1, 0); ;
	}
	public void Clear()
	{
		// The renderer is also fetched here because Clear can run before Start, for example from
		// RuneEffect.Awake.
		if (null == renderer) 
		{
			renderer = GetComponent<SpriteRenderer> ();
		}
		renderer.color = new Color (1, 1, 1, 0); ;
	}
	public void Go(SymbolType type, float duration)
	{
		if(type == SymbolType.None)
		{
			return;
		}
		Color c = Color.white;
		switch (type) 
		{		
			case SymbolType.Sun:
				c = Sun;
			break;
			case SymbolType.Moon:
				c = Moon;
			break;
			case SymbolType.Star:
				c = Star;
			break;
			case SymbolType.SunDark:
				c = Dark;
			break;
			case SymbolType.MoonDark:
				c = Dark;
			break;
			case SymbolType.StarDark:
				c = Dark;
			break;
			case SymbolType.ShapCopy:
				c = Copy;
			break;
			case SymbolType.ShapSub:
				c = Sub;
			break;
			case SymbolType.NearDisable:
				c = NearDisable;
			break;
		}

		// White means no glow: types outside the switch, and any type whose inspector color is
		// exactly white, return without tweening.
		if (c == Color.white)
			return;

		LeanTween.cancel (this.gameObject);
		Color c0 = new Color (1, 1, 1, 0);
		renderer.color = c0;
		// Loops from transparent white to the chosen color and back, each leg taking duration
		// seconds.
		LeanTween.value (this.gameObject, (c1) => 
		{
				renderer.color = c1;
		}, c0, c, duration).setEase(EaseType).setLoopType(LeanTweenType.pingPong);
	}
}
