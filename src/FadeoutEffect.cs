/*
 * Gives the first MeshRenderer on this object or its children a new gray material. The material
 * uses the mobile vertex-color transparent shader and keeps the old main texture. iTween then
 * tweens its color to white at zero alpha over Time seconds, starting after Delay seconds.
 */
using UnityEngine;

public class FadeoutEffect : MonoBehaviour
{
		public float Time;
		public float Delay;

		private void Start()
		{
				MeshRenderer renderer = this.gameObject.GetComponentInChildren<MeshRenderer>();
				if (renderer != null)
				{
						Shader shader = Shader.Find("Mobile/Transparent/Vertex Color");
						if (shader != null)
						{
								Material material = new Material(shader);
								if (material != null)
								{
										material.color = Color.gray;
										material.mainTexture = renderer.material.mainTexture;
										renderer.material = material;
										
										iTween.ColorTo (renderer.gameObject, iTween.Hash (
												"r", 1f,
												"g", 1f,
												"b", 1f,
												"a", 0f,
												"time", this.Time,
												"delay", this.Delay));
								}
						}
				}
				
		}
}
