/*
 * Serves as a base for camera effects. It disables itself when image effects or its shader are
 * unsupported, builds a hidden material from the shader on first use, and destroys that material
 * on disable; the next access then builds a new one.
 */
using UnityEngine;

[AddComponentMenu("")]
[RequireComponent (typeof (Camera))]
public class ImageEffectBase : MonoBehaviour {
	/// Provides a shader property that is set in the inspector
	/// and a material instantiated from the shader
	public Shader shader;
	private Material m_Material;
	
	protected virtual void Start() {
    	if( !SystemInfo.supportsImageEffects ) {
            enabled = false;
       		return;
		}
		if(!shader || !shader.isSupported) {
	    	enabled = false;
		}	
	}

	protected Material material {
    	get {
	        if (m_Material == null) {
	        	m_Material = new Material(shader);
		        m_Material.hideFlags = HideFlags.HideAndDontSave;
			}
        	return m_Material;
		}
	}

	protected virtual void OnDisable() {
		if(m_Material) {
			DestroyImmediate(m_Material);
		}
	}
}
