/*
 * Holds an ad's link and loads its image in a coroutine, keeping the texture only if the download
 * ended without error.
 */
using UnityEngine;
using System.Collections;

public class AdUnit : MonoBehaviour {

    public string url;
    public Texture2D image;

    public void Init(string url, string imageUrl) {
        this.url = url;
        StartCoroutine(LoadImage(new WWW(imageUrl)));
    }

    IEnumerator LoadImage(WWW www) {
        yield return www;
        if (www != null && www.error == null) {
            this.image = www.texture;
        }
    }
}
