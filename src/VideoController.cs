/*
 * Plays the movie texture on this object's material; Awake sets looping before Start plays it.
 */
using UnityEngine;

public class VideoController : MonoBehaviour {

    public MovieTexture movie;
    public bool loop;
    public bool playOnStart = true;
    void Awake()
    {
        movie = renderer.material.mainTexture as MovieTexture;
        if (loop)
        {
            movie.loop = true;
        }
    }

    void Start()
    {
        if (playOnStart)
            movie.Play();
    }
}
