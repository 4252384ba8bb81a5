// Stand-in for the Standard Assets GlowEffect image effect: holds the glow strength (nothing is drawn).
public class GlowEffect : ImageEffectBase {
	public float glowIntensity;
}
