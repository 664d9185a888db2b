// Stand-in for 2D Toolkit's tk2dBaseSprite: a sprite's colour, scale (the flips are the signs of its scale; the
// object's box collider follows the scale) and which sprite of which collection it shows, set by name.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public Color color = Color.white;
	[SerializeField] int spriteId;
	[SerializeField] Vector3 m_Scale = Vector3.one;

	public Vector3 scale
	{
		get { return m_Scale; }
		set
		{
			BoxCollider box = GetComponent<BoxCollider>();
			if (box != null)
			{
				Vector3 ratio = new Vector3(Ratio(value.x, m_Scale.x), Ratio(value.y, m_Scale.y), Ratio(value.z, m_Scale.z));
				box.center = Vector3.Scale(box.center, ratio);
				box.size = Vector3.Scale(box.size, new Vector3(Mathf.Abs(ratio.x), Mathf.Abs(ratio.y), Mathf.Abs(ratio.z)));
			}
			m_Scale = value;
		}
	}

	static float Ratio(float now, float before) { return before == 0f ? 1f : now / before; }

	public bool FlipX
	{
		get { return m_Scale.x < 0f; }
		set { if (value != FlipX) scale = new Vector3(-m_Scale.x, m_Scale.y, m_Scale.z); }
	}

	public bool FlipY
	{
		get { return m_Scale.y < 0f; }
		set { if (value != FlipY) scale = new Vector3(m_Scale.x, -m_Scale.y, m_Scale.z); }
	}

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return Collection != null && spriteId < Collection.spriteDefinitions.Length ? Collection.spriteDefinitions[spriteId] : null; }
	}

	public void SetSprite(string spriteName) { SetSprite(Collection, spriteName); }

	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		int id = newCollection == null ? -1 : System.Array.FindIndex(newCollection.spriteDefinitions, d => d.name == spriteName);
		if (id < 0)
		{
			Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName);
			return;
		}
		Collection = newCollection;
		spriteId = id;
	}
}
