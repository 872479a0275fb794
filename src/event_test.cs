/*
 * Plays the animation clip "allclip" on this object, cuts it at fixed frame marks, skips one
 * segment and switches between two cameras by segment. Before that it dresses chara1 with a loaded
 * mesh, a body texture and a face. Start turns the clip's length into a frame rate so that Update
 * can compare the playback time against endFrames. id is the index of the next mark not yet
 * passed, and it drives both the jump and the choice of camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class event_test : MonoBehaviour {

    Animation anime;

    float fps;

    List<float> endFrames = new List<float>();

    int id = 0;

    //一個カメラで複雑なアニメーションを作成するのはアニメーションの負荷が高すぎるため
    //複数のカメラで任意の位置に配置した設定を切り替えて作る
    public Camera camera1;
    public Camera camera2;

    public GameObject chara1;

	// Use this for initialization
	void Start () {

        anime = transform.GetComponent<Animation>();

        // 170 matches the last mark in endFrames, so the whole clip counts as frames 0–170; a clip
        // of 8.5 s gives fps 20.
        fps = 170 / anime["allclip"].length;

        endFrames.Add(40);
        endFrames.Add(80);
        endFrames.Add(110);
        endFrames.Add(140);
        endFrames.Add(170);

        GameObject playerPrefab = (GameObject)Instantiate(Resources.Load("Prefab/Character/Model/HumanAdultFemale_1") as GameObject);
        Mesh mesh = playerPrefab.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh;
        // The prefab instance is created only to read its skinned mesh, and is removed right
        // after.
        Destroy(playerPrefab);

        SkinnedMeshRenderer sRenderer = chara1.GetComponent<SkinnedMeshRenderer>();
        sRenderer.sharedMesh = mesh;

        //bodyのインスタンス初期化
        sRenderer.material.mainTexture = Resources.Load("Character/Images/Body/HumanAdultFemale_1_1") as Texture;

        //head取得
        Transform head = GameObject.Find("head_1").transform;

        //顔
        GameObject faceObj = (GameObject)Instantiate(Resources.Load("Character/face/face_1") as GameObject);
        faceObj.transform.parent = head;
        faceObj.transform.localPosition = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {

        float time = anime["allclip"].time;

        float f = time * fps;

        // id moves at most one mark per Update; with fps 20, a time of 2.0 s gives f 40, which
        // moves id from 0 to 1.
        if(id < endFrames.Count && f >= endFrames[id])
        {
            id++;
        }

        if(id == 2)
        {
            // Once frame 80 is passed, playback jumps to frame 110 and id goes straight to 3, so
            // the frames between 80 and 110 are never shown.
            anime["allclip"].time = endFrames[id] / fps;
            id = 3;
        }

        //カメラ切り替え
        if (id == 0 || id == 1 || id == 4)
        {
            // camera1 shows up to frame 80 and from 140 to 170; camera2 shows 110–140, and from
            // 170 on id stays at 5.
            camera1.enabled = true;
            camera2.enabled = false;
        }
        else
        {
            camera1.enabled = false;
            camera2.enabled = true;
        }
	}
}
