/*
 * Holds an area id, a position and Euler angles as plain serializable fields. The Vector3
 * properties build and take apart those fields on each access. A NaN position marks a point still
 * to be chosen; Random sets it and IsRandomPoint detects it. Save5792 and Load5792 write and read
 * the same seven values in the same order through SaveManager.
 */
using System;
using UnityEngine;

/// <summary>
/// エリアと位置と向き
/// </summary>
[Serializable]
public class GamePoint
{
	private ushort area;
	private float px, py, pz;
	private float ax, ay, az;

	/// <summary>
	/// The coordinates stay 0, so this is a fixed point at the origin, not a random one, until
	/// Random is called.
	/// </summary>
	public GamePoint(AreaName area)
	{
		this.area = (ushort)area;
	}

	public GamePoint(AreaName area, Vector3 point, Vector3 angle)
	{
		this.area = (ushort)area;
		Point = point;
		Angle = angle;
	}

	/// <summary>エリア</summary>
	public AreaName Area { get { return (AreaName)area; } }

	/// <summary>位置（ランダム指定中は NaN）</summary>
	public Vector3 Point {
		get { return new Vector3(px, py, pz); }
		set { px = value.x; py = value.y; pz = value.z; }
	}

	/// <summary>向き（オイラー角）</summary>
	public Vector3 Angle {
		get { return new Vector3(ax, ay, az); }
		set { ax = value.x; ay = value.y; az = value.z; }
	}

	/// <summary>位置未定：エリアに入った時に NavMesh 上で決める</summary>
	public bool IsRandomPoint { get { return float.IsNaN(px) || float.IsNaN(py) || float.IsNaN(pz); } }

	/// <summary>位置をエリア内のどこかにする（表示時に決める）</summary>
	public void Random()
	{
		px = py = pz = float.NaN;
	}

	/// <summary>同じ場所か（高さは見ない）</summary>
	public bool SamePosition(Vector3 pos)
	{
		if (IsRandomPoint) {
			return false;
		}
		float dx = pos.x - px;
		float dz = pos.z - pz;
		// Compares the squared horizontal distance with 0.25, so points within 0.5 units on the XZ
		// plane match. A random point never matches.
		return (dx * dx + dz * dz) < 0.25f;
	}

	#region // 5792
	public void Save5792()
	{
		SaveManager.Write(area);
		// Floats are stored as their raw bits, so NaN positions survive the round trip. Load5792
		// must read in exactly this order: area, position, then angle.
		SaveManager.Write(BitConverter.SingleToInt32Bits(px));
		SaveManager.Write(BitConverter.SingleToInt32Bits(py));
		SaveManager.Write(BitConverter.SingleToInt32Bits(pz));
		SaveManager.Write(BitConverter.SingleToInt32Bits(ax));
		SaveManager.Write(BitConverter.SingleToInt32Bits(ay));
		SaveManager.Write(BitConverter.SingleToInt32Bits(az));
	}

	public static GamePoint Load5792()
	{
		var gp = new GamePoint((AreaName)SaveManager.ReadUShort());
		gp.px = BitConverter.Int32BitsToSingle(SaveManager.ReadInt());
		gp.py = BitConverter.Int32BitsToSingle(SaveManager.ReadInt());
		gp.pz = BitConverter.Int32BitsToSingle(SaveManager.ReadInt());
		gp.ax = BitConverter.Int32BitsToSingle(SaveManager.ReadInt());
		gp.ay = BitConverter.Int32BitsToSingle(SaveManager.ReadInt());
		gp.az = BitConverter.Int32BitsToSingle(SaveManager.ReadInt());
		return gp;
	}
	#endregion
}
