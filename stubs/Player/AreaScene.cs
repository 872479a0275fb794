// Stand-in for the Unity editor's area scenes (the host's part): what each area scene holds for the scripts, built
// from the game's data and the table areas.json beside the program. Every area gets the field (tag Field, with its
// ground box "area_collision" and a light); an area that is not a dungeon also gets, as trigger boxes with their
// markers: Exit i, Entrance i (and DoorPlate i where link i is a home) for position i of its LinkAreaData list, the
// zones the table's rules give it, and a ZoneFarm_<block> with a plot per soil for each garden block of the world's
// farm data there. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public static class AreaScene {
	static JsonElement table;
	static bool loaded;

	/// <summary>The scene's roots: those given (the controller) and the area's field and zones, all inactive.</summary>
	public static GameObject[] Build(string scene, params GameObject[] roots) {
		AreaName area = Enum.GetValues<AreaName>().FirstOrDefault(a => a != AreaName.unknown && AreaData.GetSceneName(a) == scene);
		if (!loaded) {
			table = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "areas.json"))).RootElement;
			loaded = true;
		}
		var list = new List<GameObject>(roots) { field() };
		if (!AreaData.IsDungeon(area)) {
			var zones = root("Zones");
			links(zones.transform, area);
			rules(zones.transform, area);
			farms(zones.transform, area);
			list.Add(zones);
		}
		return list.ToArray();
	}

	static GameObject root(string name) {
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static GameObject field() {
		GameObject go = root("Field");
		go.tag = WorldData.Tag.Field.ToString();
		var ground = new GameObject("area_collision");
		ground.transform.parent = go.transform;
		ground.AddComponent<MeshFilter>().mesh = new Mesh { bounds = new Bounds(Vector3.zero, vector(table.GetProperty("ground"))) };
		var light = new GameObject("Directional Light");
		light.transform.parent = go.transform;
		light.AddComponent<Light>();
		return go;
	}

	/// <summary>Exit i on a ring, Entrance i inside it, DoorPlate i beside them where link i is a home.</summary>
	static void links(Transform parent, AreaName area) {
		AreaName[] adjoin = LinkAreaData.GetAdjoin(area) ?? new AreaName[0];
		JsonElement ring = table.GetProperty("ring");
		for (int i = 0; i < adjoin.Length; i++) {
			float angle = 2f * Mathf.PI * i / adjoin.Length;
			var dir = new Vector3(Mathf.Sin(angle), 0f, -Mathf.Cos(angle));
			var side = new Vector3(-dir.z, 0f, dir.x);
			float facing = Mathf.Atan2(-dir.x, -dir.z) * Mathf.Rad2Deg;
			zone(parent, "Exit" + (i + 1), dir * ring.GetProperty("exit").GetSingle(), null).transform.eulerAngles = new Vector3(0f, facing, 0f);
			zone(parent, "Entrance" + (i + 1), dir * ring.GetProperty("entrance").GetSingle(), null).transform.eulerAngles = new Vector3(0f, facing, 0f);
			if (adjoin[i].IsHomeArea()) {
				zone(parent, "DoorPlate" + (i + 1), dir * ring.GetProperty("doorPlate").GetSingle() + side * ring.GetProperty("doorPlateSide").GetSingle(), null);
			}
		}
	}

	/// <summary>The zones of every rule that picks this area; those without a place are laid out on the grid.</summary>
	static void rules(Transform parent, AreaName area) {
		Dictionary<string, object> areas = ResourceLoad.Json("AreaData" + LanguageSettings.ResourceFooter);
		var placed = new List<Bounds>();
		var loose = new List<(string tag, Vector3? size)>();
		foreach (JsonElement rule in table.GetProperty("rules").EnumerateArray()) {
			JsonElement pick = rule.GetProperty("in").EnumerateArray()
				.FirstOrDefault(sel => areas.Keys.Any(key => matches(sel, key, areas[key] as Dictionary<string, object>)));
			if (pick.ValueKind == JsonValueKind.Undefined || !matches(pick, area.ToString(), areas.GetValueOrDefault(area.ToString()) as Dictionary<string, object>)) {
				continue;
			}
			foreach (JsonElement z in rule.GetProperty("zones").EnumerateArray()) {
				if (z.ValueKind == JsonValueKind.String) {
					string[] p = z.GetString().Split('*');
					for (int n = p.Length > 1 ? int.Parse(p[1]) : 1; n > 0; n--) { loose.Add((p[0], null)); }
					continue;
				}
				string tag = z.GetProperty("tag").GetString();
				Vector3? size = z.TryGetProperty("size", out JsonElement s) ? vector(s) : (Vector3?)null;
				if (z.TryGetProperty("name", out JsonElement name)) {
					zone(parent, tag, Vector3.zero, null).name = name.GetString();
				} else if (!z.TryGetProperty("at", out JsonElement at)) {
					loose.Add((tag, size));
				} else if (at.ValueKind == JsonValueKind.Array) {
					placed.Add(zone(parent, tag, vector(at), size).GetComponent<Collider>().bounds);
				} else {
					foreach (object v in ResourceLoad.Json(at.GetString()).Values) {
						var d = (Dictionary<string, object>)v;
						var pos = new Vector3(float.Parse((string)d["x"]), float.Parse((string)d["y"]), float.Parse((string)d["z"]));
						placed.Add(zone(parent, tag, pos, size).GetComponent<Collider>().bounds);
					}
				}
			}
		}
		JsonElement grid = table.GetProperty("grid");
		float step = grid.GetProperty("step").GetSingle();
		float[] gx = grid.GetProperty("x").EnumerateArray().Select(e => e.GetSingle()).ToArray();
		float[] gz = grid.GetProperty("z").EnumerateArray().Select(e => e.GetSingle()).ToArray();
		var cells = new List<Vector3>();
		for (float z = gz[0]; z <= gz[1]; z += step) {
			for (float x = gx[0]; x <= gx[1]; x += step) { cells.Add(new Vector3(x, 0f, z)); }
		}
		foreach (var (tag, size) in loose) {
			Vector3 extent = size ?? vector(table.GetProperty("size"));
			Vector3 cell = cells.First(c => !placed.Any(b => b.Intersects(new Bounds(c, extent + Vector3.one))));
			zone(parent, tag, cell, size);
			placed.Add(new Bounds(cell, extent));
		}
	}

	/// <summary>A selector ({} for any area) against one AreaData record: "area" is the key, the rest its fields.</summary>
	static bool matches(JsonElement sel, string key, Dictionary<string, object> record) {
		foreach (JsonProperty p in sel.EnumerateObject()) {
			string value = p.Name == "area" ? key : record?.GetValueOrDefault(p.Name) as string;
			if (value != p.Value.GetString()) { return false; }
		}
		return true;
	}

	/// <summary>ZoneFarm_&lt;block&gt; (tag Farm) holding a plot named after each soil of that block in the world's farm data.</summary>
	static void farms(Transform parent, AreaName area) {
		JsonElement f = table.GetProperty("farm");
		float soilStep = f.GetProperty("soilStep").GetSingle(), blockStep = f.GetProperty("blockStep").GetSingle();
		Vector3 size = vector(table.GetProperty("size"));
		foreach (IGrouping<int, GardenData> block in WorldData.GetAreaGardens(area).GroupBy(g => g.BlockNo).OrderBy(g => g.Key)) {
			int soils = block.Max(g => g.SoilNo);
			var origin = new Vector3(f.GetProperty("x").GetSingle(), 0f, f.GetProperty("z").GetSingle() - blockStep * (block.Key - 1));
			GameObject farm = zone(parent, "Farm", origin + new Vector3(soilStep * (soils - 1) / 2f, 0f, 0f), new Vector3(soilStep * soils, size.y, blockStep - 0.5f));
			farm.name = "ZoneFarm_" + block.Key;
			foreach (GardenData g in block) {
				GameObject soil = zone(farm.transform, "Soil", origin + new Vector3(soilStep * (g.SoilNo - 1), 0f, 0f), null);
				soil.name = g.SoilNo.ToString();
				soil.tag = "Untagged";
			}
		}
	}

	/// <summary>
	/// An object tagged tag at position with its markers and, unless the tag is one of the game's that are not zones
	/// (MapParts), a trigger box (the table's size unless given); the model's animator where the table's "animated"
	/// names the tag (a star flower lights up or fades).
	/// </summary>
	static GameObject zone(Transform parent, string tag, Vector3 position, Vector3? size) {
		int same = Enumerable.Range(0, parent.childCount).Count(i => parent.GetChild(i).tag == tag);
		var go = new GameObject(same == 0 ? tag : tag + "_" + (same + 1));
		go.tag = tag;
		go.transform.parent = parent;
		go.transform.position = position;
		if (!Enum.TryParse(tag, out WorldData.Tag t) || WorldData.IsZoneTag(t)) {
			var box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = size ?? vector(table.GetProperty("size"));
		}
		if (table.GetProperty("markers").TryGetProperty(tag, out JsonElement markers)) { addMarkers(go.transform, markers); }
		if (table.GetProperty("animated").EnumerateArray().Any(t => t.GetString() == tag)) { go.AddComponent<Animator>(); }
		if (table.GetProperty("battle").EnumerateArray().Any(t => t.GetString() == tag)) {
			foreach (BattleData.Location l in Enum.GetValues<BattleData.Location>().Where(l => l != BattleData.Location.Limit)) {
				bool enemy = BattleData.IsEnemyLocation(l);
				int n = enemy ? l - BattleData.Location.EnemyFrontLeft : (l == BattleData.Location.AllyLeft ? 0 : l == BattleData.Location.AllyRight ? 2 : 1);
				marker(go.transform, l.ToString(), enemy ? new Vector3((n % 3 - 1) * 2f, 0f, 3f + n / 3 * 2f) : new Vector3((n - 1) * 1.5f, 0f, -3f))
					.localEulerAngles = new Vector3(0f, enemy ? 180f : 0f, 0f);
			}
		}
		return go;
	}

	static void addMarkers(Transform parent, JsonElement markers) {
		foreach (JsonProperty m in markers.EnumerateObject()) {
			if (m.Value.ValueKind == JsonValueKind.Array) {
				marker(parent, m.Name, vector(m.Value));
			} else {
				addMarkers(marker(parent, m.Name, Vector3.zero), m.Value);
			}
		}
	}

	static Transform marker(Transform parent, string name, Vector3 local) {
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = local;
		return go.transform;
	}

	static Vector3 vector(JsonElement e) {
		float[] v = e.EnumerateArray().Select(x => x.GetSingle()).ToArray();
		return new Vector3(v[0], v[1], v[2]);
	}
}
