/*
 * Builds and dresses a human character model on top of AnimalModel. It stores appearance and face
 * choices, and once both the body prefab and a separately loaded hair prefab have arrived, it
 * swaps in the hair mesh, tints it and paints the face. The face material gets a base texture plus
 * a 128x128 decal composed from eyebrow, eye and mouth sprite sheets, cached on disk as PNG. Hair
 * and beard materials are shared across instances through a static dictionary keyed by texture
 * name. Body, face and beard use material slots 0, 1 and 2 of the body renderer, and bones are
 * reached along pelvis, torso, head.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HumanModel : AnimalModel {
	/// <summary>
	/// AppearanceData built in CreateModel or CreateEventModel; LoadHairPrefab and
	/// SetHairColorAndAppearanceData write into it, and the load-finished callbacks read it.
	/// </summary>
	AppearanceData				aData;
	ProfileData.FaceBaseType	faceBaseType;
	ProfileData.FacePartsType	facePartsType;
	
	/// <summary>
	/// Material slots on the body renderer; humanMaterialLimit caps which slots getBodyMaterial and
	/// setBodyMaterial touch.
	/// </summary>
	const int bodyMaterialOffset  = 0;
	const int faceMaterialOffset  = 1;
	const int beardMaterialOffset = 2;
	const int humanMaterialLimit  = 3;
	/// <summary>
	/// Part sprite sheets are 512x512, cut into 128x64 cells, so partsTextureCol is 4 cells per
	/// row; part index n sits at column n % 4, row n / 4.
	/// </summary>
	const int partsTextureWidth   = 512;
	const int partsTextureHeight  = 512;
	const int partsTextureClipWidth  = 128;
	const int partsTextureClipHeight = 64;
	const int partsTextureCol = partsTextureWidth/partsTextureClipWidth;
	const int partsTextureRow = partsTextureHeight/partsTextureClipHeight;
	/// <summary>
	/// Decal size and the rows where each band starts: rows above the eyebrow offset come from the
	/// eyebrow sheet, rows above the eyes offset from the eye sheet, the rest from the mouth sheet.
	/// The baby values truncate to 62 and 33.
	/// </summary>
	const int faceTextureWidth   = 128;
	const int faceTextureHeight  = 128;
	const int faceTextureEyebrowNormalOffsetY = 64;
	const int faceTextureEyebrowChildOffsetY = 64;
	const int faceTextureEyebrowBabyOffsetY = (int)(faceTextureEyebrowChildOffsetY * 0.97f);
	const int faceTextureEyesNormalOffsetY = 40;
	const int faceTextureEyesChildOffsetY = 35;
	const int faceTextureEyesBabyOffsetY = (int)(faceTextureEyesChildOffsetY * 0.95f);

	/// <summary>
	/// Names of the hair model and texture last applied; isUpdateHair compares against them to skip
	/// redundant reloads.
	/// </summary>
	string	 hairModelName;
	string	 hairTextureName;
	/// <summary>
	/// Hair prefab last handed to setHairMesh; cleared when a new load starts, so
	/// loadCharacterPrefabFinished only sees a finished one.
	/// </summary>
	GameObject hairPrefab;
	/// <summary>
	/// True from the start of a hair load until its callback runs; it is folded into
	/// isLoadingModel.
	/// </summary>
	bool	isLoadingHairPrefab;
	
	/// <summary>
	/// Static, so hair and beard materials built here are shared by every HumanModel;
	/// setMaterialCache creates it on first use.
	/// </summary>
	static Dictionary< string, Material > materialCaches;
	
	#region "Texture Name Encode/Decode Rule Interface"
    /// <summary>
    /// Appends the skin colour as a 1-based suffix: "body" with a skin colour whose int value is 0
    /// gives "body_1". Null or empty names give null.
    /// </summary>
    public static string GetBodyTextureName(string textureName, AppearanceData.SkinColors skinColor)
    { 
		if (!string.IsNullOrEmpty(textureName))
		{
           return string.Format("{0}_{1}", textureName, (int)skinColor + 1);
        }
		return null;
    }
	#endregion

	/// <summary>
	/// The model counts as loading until both the base model and the hair callback have finished.
	/// </summary>
	protected override bool isLoadingModel { get { if (base.isLoadingModel || isLoadingHairPrefab) { return true; } return false; } }

	/// <summary>
	/// Also toggles the hair renderer on hair_root under the head; if the head or hair_root is not
	/// found, only the base model is toggled.
	/// </summary>
	public override void SetEnableModel(bool enabled)
	{
		base.SetEnableModel(enabled);
		SkinnedMeshRenderer hairMesh = getHairMesh();
		if (hairMesh != null)
		{
			hairMesh.enabled = enabled;
		}
	}

	#region "Override Methods of Character Model"
	/// <summary>
	/// Reads aData, so CreateModel or CreateEventModel must have run first.
	/// </summary>
	protected override	string	costumeTextureName	{ get { return GetBodyTextureName(costume.TextureName, aData.SkinColor); } }
	public bool IsAdult { get { return (costume != null) ? costume.IsAdult : false; } }
	public bool IsChild { get { return (costume != null) ? costume.IsChild : false; } }
	#endregion

	/// <summary>
	/// Each attach target is looked up on every access by walking pelvis, torso, head, and is null
	/// when any link or the named child is missing.
	/// </summary>
	public override Transform GlassTarget
	{
		get
		{
			GameObject headModel = findHeadModel();
			return (headModel != null) ? headModel.transform.Find("GlassTarget") : null;
		}
	}	

	public override Transform ShoulderTarget
	{
		get
		{
			Transform torso = findTorso();
			return (torso != null) ? torso.Find("ShoulderTarget") : null;
		}
	}	

	public override Transform HeadTarget
	{
		get
		{
			GameObject headModel = findHeadModel();
			return (headModel != null) ? headModel.transform.Find("HeadTarget") : null;
		}
	}	

	public override Transform HipTarget
	{
		get
		{
			Transform pelvis = findPelvis();
			return (pelvis != null) ? pelvis.Find("HipTarget") : null;
		}
	}	

	#region "Easy Load methods"
	/// <summary>
	/// Stores appearance and face choices before starting the base load, because the
	/// prefab-finished override reads them. On success it resolves hair data from the head
	/// accessory (0 when there is none), starts the hair load, and tints any hair mesh that already
	/// exists. If the base call fails it returns false without touching the hair.
	/// </summary>
	public bool CreateModel(AppearanceData aData, uint costumeId, AccessoryData accessoryData, 
							ProfileData.FaceBaseType faceBaseType, ProfileData.FacePartsType facePartsType, LoadedDelegate loadedDelegate)
	{
		this.aData = new AppearanceData(aData);
		this.faceBaseType = faceBaseType;
		this.facePartsType = facePartsType;
		if (CreateModel(costumeId, loadedDelegate, accessoryData, (byte)0))
		{
			setHairData(costumeId, (accessoryData != null) ? 
									accessoryData.GetCurrentEquip(AccessoryType.Head) : 
									(uint)0);
			loadHairPrefab(costumeId);
			SetHairColor(aData.CustomHairColor);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs when the body prefab arrives. If the hair prefab is already loaded it is applied now;
	/// otherwise hairPrefab is null, setHairMesh does nothing, and loadHairPrefabFinished applies
	/// it later, so either arrival order ends with hair on the head.
	/// </summary>
	protected override void loadCharacterPrefabFinished(UnityEngine.Object mainAsset)
	{
		base.loadCharacterPrefabFinished(mainAsset);
		setHairMesh((GameObject)hairPrefab, aData.HairStyle, aData.CustomHairColor);
		SetFaceTexture(aData, faceBaseType, facePartsType, HumanData.Expression.Normal);
	}
	/// <summary>
	/// Same flow as CreateModel, but the base model is built under the given root object.
	/// </summary>
	public bool CreateEventModel(GameObject rootModel, AppearanceData aData, uint costumeId, AccessoryData accessoryData, 
								 ProfileData.FaceBaseType faceBaseType, ProfileData.FacePartsType facePartsType, LoadedDelegate loadedDelegate)
	{
		this.aData = new AppearanceData(aData);
		this.faceBaseType = faceBaseType;
		this.facePartsType = facePartsType;
		if (CreateEventModel(rootModel, costumeId, loadedDelegate, accessoryData, (byte)0))
		{
			setHairData(costumeId, (accessoryData != null) ? 
									accessoryData.GetCurrentEquip(AccessoryType.Head) : 
									(uint)0);
			loadHairPrefab(costumeId);
			SetHairColor(aData.CustomHairColor);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Event counterpart of loadCharacterPrefabFinished, with the same hair and face steps.
	/// </summary>
	protected override void loadEventCharacterPrefabFinished(UnityEngine.Object mainAsset)
	{
		base.loadEventCharacterPrefabFinished(mainAsset);
		setHairMesh((GameObject)hairPrefab, aData.HairStyle, aData.CustomHairColor);
		SetFaceTexture(aData, faceBaseType, facePartsType, HumanData.Expression.Normal);
	}
	#endregion

	#region "Get/Set methods of Materials"
	/// <summary>
	/// Null for slots outside 0..2, for a missing body renderer, or for a slot the renderer does
	/// not have.
	/// </summary>
	Material getBodyMaterial(int ofs)
	{
		if (ofs >= 0 && ofs < humanMaterialLimit)
		{
			SkinnedMeshRenderer meshRenderer = FindBodyRenderer();
			if (meshRenderer != null && meshRenderer.materials != null && ofs < meshRenderer.materials.Length)
			{
				return meshRenderer.materials[ofs];
			}
		}
		return null;
	}
	/// <summary>
	/// Rebuilds the renderer's material list with slot ofs replaced by mat, then trims nulls from
	/// the end so that clearing the last slot shrinks the array. For example, [body, face, beard]
	/// with ofs 2 and mat null becomes [body, face, null] and then [body, face]. The whole array is
	/// reassigned because Unity applies a changed materials array only through its setter.
	/// </summary>
	void setBodyMaterial(int ofs, Material mat)
	{
		SkinnedMeshRenderer meshRenderer = FindBodyRenderer();
		if (meshRenderer != null && meshRenderer.materials != null)
		{
			List< Material > materials = new List< Material >();
			for (int index = 0; index < humanMaterialLimit; index++)
			{
				if (index == ofs)
				{
					 materials.Add(mat);
				}
				else if (index < meshRenderer.materials.Length)
				{
					 materials.Add(meshRenderer.materials[index]);
				}
			}
			// Stops at the first non-null entry from the end, so a null in the middle stays.
			for (int index = materials.Count-1; index >= 0; index--)
			{
				if (materials[index] == null)
				{
					materials.Remove(materials[index]);
				}
				else
				{
					break;
				}
			}
			meshRenderer.materials = materials.ToArray();
		}
	}
	#endregion

	#region "Get/Set methods of human's transform"
	/// <summary>
	/// Searches under rootModel for the pelvis; torso and head are searched below it, so every
	/// lookup repeats the walk from the root.
	/// </summary>
	Transform findPelvis()
	{
		if (rootModel != null)
		{
			Transform pelvis = UnityUtility.FindChild(rootModel.transform, "pelvis");
			if (pelvis != null)
			{
				return pelvis;
			}
		}
		return null;
	}
	Transform findTorso()
	{
		Transform pelvis = findPelvis();
		if (pelvis != null)
		{
			Transform torso = UnityUtility.FindChild(pelvis, "torso");
			if (torso != null)
			{
				return torso;
			}
		}
		return null;
	}
	GameObject findHeadModel()
	{
		Transform torso = findTorso();
		if (torso != null)
		{
			Transform head = UnityUtility.FindChild(torso, "head");
			if (head != null)
			{
				return head.gameObject;
			}
		}
		return null;
	}
	#endregion
	#region "Get/Set methods of face's texture"
	/// <summary>
	/// Builds the face decal for one combination of part indices and expressions. A PNG stored
	/// under a name that encodes all seven values is reused when it exists. Otherwise the eyebrow,
	/// eye and mouth sheets for the parts type and expressions are loaded, copied band by band into
	/// a new texture, and the result is written back under that name. Returns null if any sheet is
	/// missing.
	/// </summary>
	Texture2D createFacePartsTexture(
		int eyeBrow, int eyes, int mouth, 
		ProfileData.FacePartsType partsType,
		HumanData.Expression exEyebrow, 
		HumanData.Expression exEyes, 
		HumanData.Expression exMouth)
	{
		Texture2D dstTexture;
		dstTexture = new Texture2D(faceTextureWidth, faceTextureHeight, TextureFormat.ARGB32, false);
		if (dstTexture == null)
		{
			return null;
		}
		
		// Key order is parts type, the three indices, then the eye, eyebrow and mouth expressions.
		string fileName = string.Format("f_{0}_{1}_{2}_{3}_{4}_{5}_{6}", (int)partsType, eyeBrow, eyes, mouth, (int)exEyes, (int)exEyebrow, (int)exMouth);
		byte[] pngdata = null;
		
		if (GameSystem.Instance.FileManager.IsFileExists(fileName))
		{
			pngdata = GameSystem.Instance.FileManager.ReadFile(fileName);
		}
		
		if (pngdata != null)
		{
			dstTexture.LoadImage(pngdata);
		}
		else
		{
			string name = string.Format("Face{0}Brow_{1}", partsType.ToString(), (int)exEyebrow);
			Texture2D eyeBrowTexture = ResourceLoad.FacePartsTexture(name);
			if (eyeBrowTexture == null)
			{
				return null;
			}
			
			name = string.Format("Face{0}Eyes_{1}", partsType.ToString(), (int)exEyes);
			Texture2D facePartsTexture = ResourceLoad.FacePartsTexture(name);
			if (facePartsTexture == null)
			{
				return null;
			}
			
			name = string.Format("Face{0}Mouth_{1}", partsType.ToString(), (int)exMouth);
			Texture2D mouthTexture = ResourceLoad.FacePartsTexture(name);
			if (mouthTexture == null)
			{
				return null;
			}
	
			int eyesOffsetY;
			int eyebrowOffsetY;
			// Child and baby faces start the eye and eyebrow bands lower than adult faces.
			if (ProfileData.FacePartsType.ChildMale == partsType || ProfileData.FacePartsType.ChildFemale == partsType)
			{
				eyesOffsetY = faceTextureEyesChildOffsetY;
				eyebrowOffsetY = faceTextureEyebrowChildOffsetY;
			}
			else if (ProfileData.FacePartsType.Baby == partsType)
			{
				eyesOffsetY = faceTextureEyesBabyOffsetY;
				eyebrowOffsetY = faceTextureEyebrowBabyOffsetY;
			}
			else
			{
				eyesOffsetY = faceTextureEyesNormalOffsetY;
				eyebrowOffsetY = faceTextureEyebrowNormalOffsetY;
			}
	
			// Cell origin of each part in its sheet. For example, eyebrow 5 gives x = 128 * (5 %
			// 4) = 128 and y = 64 * (5 / 4) = 64; index 0 or below uses the first cell.
			int eyeBrowOfsX = (eyeBrow > 0) ? (partsTextureClipWidth * (eyeBrow % partsTextureCol)) : 0;
			int eyeBrowOfsY = (eyeBrow > 0) ? (partsTextureClipHeight * (eyeBrow / partsTextureCol)) : 0;
			int eyesOfsX = (eyes > 0) ? (partsTextureClipWidth * (eyes % partsTextureCol)) : 0;
			int eyesOfsY = (eyes > 0) ? (partsTextureClipHeight * (eyes / partsTextureCol)) : 0;
			int mouthOfsX = (mouth > 0) ? (partsTextureClipWidth * (mouth % partsTextureCol)) : 0;
			int mouthOfsY = (mouth > 0) ? (partsTextureClipHeight * (mouth / partsTextureCol)) : 0;
			// Copies pixel by pixel. With adult offsets, rows 65..127 take eyebrow cell rows
			// 1..63, rows 41..64 take eye cell rows 1..24, and rows 0..40 take mouth cell rows
			// 0..40, all at the same x.
			for (int y = 0; y < faceTextureHeight; y++)
			{
				for (int x = 0; x < faceTextureWidth; x++)
				{
					int srcTextureOfsX;
					int srcTextureOfsY;
					Texture2D srcTexture;
					if(y > eyebrowOffsetY)
					{
						srcTextureOfsX = (eyeBrowOfsX + x);
						srcTextureOfsY = (eyeBrowOfsY + (y - eyebrowOffsetY));
						srcTexture = eyeBrowTexture;
					}
					else if(y > eyesOffsetY)
					{
						srcTextureOfsX = (eyesOfsX + x);
						srcTextureOfsY = (eyesOfsY + (y - eyesOffsetY));
						srcTexture = facePartsTexture;
					}
					else
					{
						srcTextureOfsX = (mouthOfsX + x);
						srcTextureOfsY = (mouthOfsY + y);
						srcTexture = mouthTexture;
					}
					Color srcPixel = srcTexture.GetPixel(srcTextureOfsX, srcTextureOfsY);
					dstTexture.SetPixel(x, y, srcPixel);
				}
			}
			// Apply uploads the SetPixel changes so the material shows them.
			dstTexture.Apply();
			pngdata = dstTexture.EncodeToPNG();
			if (pngdata != null)
			{
				GameSystem.Instance.FileManager.WriteFile(fileName, pngdata);
			}
		}
		return dstTexture;
	}
	/// <summary>
	/// Paints the whole face: the base texture; a parts decal in which only the eyebrows take the
	/// given expression while eyes and mouth stay Normal; and the beard, tinted with the hair
	/// colour.
	/// </summary>
	public void SetFaceTexture(
		AppearanceData	aData,
		ProfileData.FaceBaseType  faceBaseType, ProfileData.FacePartsType facePartsType, HumanData.Expression expression = HumanData.Expression.Normal)
	{
		SetFaceBaseTexture(faceBaseType, aData.SkinColor);
		SetFacePartsTexture(
			aData, facePartsType, 
			expression, 
			HumanData.Expression.Normal, 
			HumanData.Expression.Normal);
		AppearanceData.BeardType beard = aData.CurrentBeard;
		SetBeard(beard, aData.CustomHairColor);
	}
	/// <summary>
	/// Does nothing when the renderer has no face slot.
	/// </summary>
	public void SetFaceBaseTexture(ProfileData.FaceBaseType faceBaseType, AppearanceData.SkinColors skinColor)
	{
		Material mat = getBodyMaterial(faceMaterialOffset);
		if (mat != null)
		{
			mat.SetTexture("_MainTex", ResourceLoad.FaceBaseTexture(faceBaseType, skinColor));
		}
	}
	/// <summary>
	/// Uses aData's eyebrow, eye and mouth indices; if composition returns null, the previous decal
	/// stays on the material.
	/// </summary>
	public void SetFacePartsTexture(
		AppearanceData	aData,
		ProfileData.FacePartsType	partsType,
		HumanData.Expression exEyebrow=HumanData.Expression.Normal, HumanData.Expression exEyes=HumanData.Expression.Normal, HumanData.Expression exMouse=HumanData.Expression.Normal)
	{
		Material mat = getBodyMaterial(faceMaterialOffset);
		if (mat != null)
		{
			Texture2D partsTexture = createFacePartsTexture(
				aData.EyeBrow, aData.Eyes, aData.Mouth,
				partsType, exEyebrow, exEyes, exMouse);
			if (partsTexture != null)
			{
				mat.SetTexture("_DecalTex", partsTexture);
			}
		}
	}
	#endregion
	#region "Create/Destroy methods of hair"
	/// <summary>
	/// The costume default is replaced by hairData's name whenever hairData, set by setHairData, is
	/// present; getHairTextureName follows the same rule.
	/// </summary>
	string getHairModelName(uint costumeId, AppearanceData.HairType hairStyle)
	{
		string retVal = AppearanceData.GetHairModelName(costumeId, hairStyle);
		if (hairData != null)
		{
			retVal = hairData.GetHairModelName(hairStyle);
		}
		return retVal;
	}
	string getHairTextureName(uint costumeId, AppearanceData.HairType hairStyle)
	{
		string retVal = AppearanceData.GetHairTextureName(costumeId, hairStyle);
		if (hairData != null)
		{
			retVal = hairData.GetHairTextureName(hairStyle);
		}
		return retVal;
	}
	/// <summary>
	/// True when a resolved model or texture name is non-empty and differs from the one last
	/// applied; null or empty names never trigger a reload.
	/// </summary>
	bool isUpdateHair(uint costumeId)
	{
		string hairModelName = null;
		string hairTextureName = null;
		if (aData != null)
		{
			hairModelName = getHairModelName(costumeId, aData.HairStyle);
			hairTextureName = getHairTextureName(costumeId, aData.HairStyle);
		}
		return (!string.IsNullOrEmpty(hairModelName) && !hairModelName.Equals(this.hairModelName)) ||
				(!string.IsNullOrEmpty(hairTextureName) && !hairTextureName.Equals(this.hairTextureName));
	}
	Transform findHairRoot()
	{
		GameObject headModel = findHeadModel();
		if (headModel != null)
		{
			Transform hair_root = UnityUtility.FindChild(headModel.transform, "hair_root");
			if (hair_root != null)
			{
				return hair_root;
			}
		}
		return null;
	}
	SkinnedMeshRenderer getHairMesh()
	{
		Transform hair_root = findHairRoot();
		if (hair_root != null)
		{
			return hair_root.GetComponent<SkinnedMeshRenderer>();
		}
		return null;
	}
	void loadHairPrefab(uint costumeId)
	{
		LoadHairPrefab(costumeId, aData.HairStyle);
	}
	void updateHairPrefab(uint costumeId)
	{
		if (isUpdateHair(costumeId))
		{
			loadHairPrefab(costumeId);
		}
	}
	/// <summary>
	/// Records the style and resolved model name, then asks the asset bundle manager for the
	/// prefab. With a null name no load starts and hairPrefab stays null.
	/// </summary>
	public void LoadHairPrefab(uint costumeId, AppearanceData.HairType hairStyle)
	{
		hairPrefab = null;
		aData.HairStyle = hairStyle;
		string hairModelName = getHairModelName(costumeId, aData.HairStyle);
		this.hairModelName = hairModelName;
		if (hairModelName != null)
		{
			isLoadingHairPrefab = true;
			GameSystem.Instance.AssetBundleManager.LoadHairPrefab(hairModelName, loadHairPrefabFinished);
		}
	}

	/// <summary>
	/// Unity's overloaded this != null is false once the component is destroyed, so a late callback
	/// skips the mesh swap. The loading flag is cleared either way, including when the asset did
	/// not load.
	/// </summary>
	void loadHairPrefabFinished(UnityEngine.Object mainAsset)
	{
		if (this != null && mainAsset != null)
		{
			GameObject hairPrefab = mainAsset as GameObject;
			if (hairPrefab != null)
			{
				setHairMesh(hairPrefab, aData.HairStyle, aData.CustomHairColor);
			}
		}
		isLoadingHairPrefab = false;
	}

	/// <summary>
	/// Needs both the prefab and a renderer on hair_root, and returns false otherwise. The prefab
	/// is instantiated only to read its sharedMesh, then destroyed. The material comes from the
	/// static cache, or is built once from Hair/ plus the texture name with the CharaHair shader
	/// and cached, then tinted.
	/// </summary>
	bool setHairMesh(GameObject hairPrefab, AppearanceData.HairType hairStyle, int hairColor)
	{
		if (hairPrefab != null)
		{
			this.hairPrefab = hairPrefab;
			SkinnedMeshRenderer target = getHairMesh();
			if (target != null)
			{
				GameObject clone = (GameObject)UnityEngine.Object.Instantiate(hairPrefab);
				if (clone != null)
				{
					SkinnedMeshRenderer mesh = clone.GetComponent<SkinnedMeshRenderer>();
					if (mesh != null)
					{
						target.sharedMesh = mesh.sharedMesh;
						// costumeId is not a parameter of this method; the recorded texture name
						// lets isUpdateHair detect later changes.
						string skinTextureName = getHairTextureName(costumeId, hairStyle);
						this.hairTextureName = skinTextureName;
						Material mat = getMaterialCache(skinTextureName);
						if (mat == null)
						{
							Texture2D texture = ResourceLoad.Texture("Hair/"+skinTextureName);
							if (texture != null)
							{
								mat = new Material(Shader.Find("Custom/CharaHair"));
								mat.SetTexture("_MaskTex", texture);
								setMaterialCache(skinTextureName, mat);
							}
						}
						if (mat != null)
						{
							target.sharedMaterial = mat;
						}
						SetHairColor(hairColor);
					}
					UnityEngine.Object.Destroy(clone);
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Renderer.material gives this renderer its own material instance, so the tint leaves the
	/// cached shared material unchanged. Returns false while no hair mesh exists.
	/// </summary>
	public bool SetHairColor(int hairColor)
	{
		SkinnedMeshRenderer target = getHairMesh();
		if (target != null)
		{
			setHairMaterialColor(target.material, AppearanceData.GetHairColorData(hairColor));
			return true;
		}
		return false;
	}
	/// <summary>
	/// Stores the colour in aData so later hair loads reuse it, then applies it.
	/// </summary>
	public bool SetHairColorAndAppearanceData(int hairColor)
	{
		aData.CustomHairColor = hairColor;
		return SetHairColor(aData.CustomHairColor);
	}
	/// <summary>
	/// Beard texture names include the hair colour. A material found in the cache is copied before
	/// use, so the tint lands on the copy. BeardType.None clears the beard slot, which
	/// setBodyMaterial then trims off.
	/// </summary>
	public void SetBeard(AppearanceData.BeardType beardType, int hairColor)
	{
		if (beardType != AppearanceData.BeardType.None)
		{
			string beardTextureName = AppearanceData.GetBeardTextureName(beardType, hairColor);
			Material mat = getMaterialCache(beardTextureName);
			if (mat == null)
			{
				Texture2D texture = ResourceLoad.BeardTexture(beardTextureName);
				if (texture != null)
				{
					mat = new Material(Shader.Find("Custom/CharaHair"));
					mat.SetTexture("_MaskTex", texture);
					setMaterialCache(beardTextureName, mat);
				}
			}
			else
			{
				mat = new Material(mat);
			}

			if (mat != null)
			{
				setBodyMaterial(beardMaterialOffset, mat);
				setHairMaterialColor(mat, AppearanceData.GetHairColorData(hairColor));
			}
		}
		else
		{
			setBodyMaterial(beardMaterialOffset, null);
		}
	}
	#endregion
	/// <summary>
	/// Once the accessory load completes, hair is reloaded only if the resolved hair model or
	/// texture name changed.
	/// </summary>
	public override void LoadAccessoryModel(MasterCostume costume, AccessoryData accessoryData)
	{
		loadAccessoryModel(costume, accessoryData, () => {
			updateHairPrefab(costume.Id);
		});
	}
	/// <summary>
	/// Applies the accessories recorded in a log entry. For the head slot it resolves hair data
	/// first and refreshes the hair only when isOverrideHair is set. A shown slot with accessory id
	/// 0 is removed; slots that are not shown are left as they are.
	/// </summary>
	public void LoadAccessoryModel(PlayersLogData.LogInfo info)
	{
		foreach (AccessoryType accessoryType in AccessoryTypeExt.Types)
		{
			if (accessoryType == AccessoryType.Head)
			{
				setHairData(info.CostumeId, (info.GetCurrentAccessory(accessoryType)));
				if (isOverrideHair)
				{
					updateHairPrefab(info.CostumeId);
				}
			}
			if (info.IsShowAccessory(accessoryType))
			{
				if (info.GetCurrentAccessory(accessoryType) != 0)
				{
					LoadAccessoryPrefab(info.AccessoryModelName(accessoryType), accessoryType);
				}
				else
				{
					RemoveAccessoryModel(accessoryType);
				}
			}
		}
	}
	/// <summary>
	/// A child holds weapons at half scale; null models are not passed to the base.
	/// </summary>
	protected override void addWeaponModel(Region region, GameObject model)
	{
		if (model != null)
		{
			if (IsChild)
			{
				model.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			}
			base.addWeaponModel(region, model);
		}
	}
	/// <summary>
	/// Null for unknown keys or before anything has been cached.
	/// </summary>
	static Material getMaterialCache(string key)
	{
		if (materialCaches != null && materialCaches.ContainsKey(key))
		{
			return materialCaches[key];
		}
		return null;
	}
	static void setMaterialCache(string key, Material mat)
	{
		if (materialCaches == null)
		{
			materialCaches = new Dictionary<string, Material>();
		}
		if (materialCaches != null)
		{
			materialCaches[key] = mat;
		}
	}
}
