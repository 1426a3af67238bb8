using UnityEngine;

[RequireComponent(typeof (AudioSource))]
public class EngineAudio : MonoBehaviour {
    public bool showGUI = true;
    public AudioClip[] clips;
    public float mix;
    float _mix;

    public float bend = 0.4f;
    public float lerpSpeed = 0.5f;

    AudioSource[] sources;

	// Use this for initialization
    void Start() {
        sources = new AudioSource [clips.Length];
        
        for (int i = 0; i < clips.Length; ++i) {
            sources[i] = gameObject.AddComponent(typeof (AudioSource)) as AudioSource;
            sources[i].playOnAwake = false;
            sources[i].velocityUpdateMode = AudioVelocityUpdateMode.Dynamic;
            sources[i].loop = true;
            sources[i].clip = clips[i];
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (clips.Length == 0) return;

        // Keeping mix below 1 keeps index + 1 inside the clip array when there are two or more
        // clips, because the top clip is always paired with the one below it. A single clip plays alone.
        mix = Mathf.Clamp(mix, 0.0f, 0.99999f);

        // Falling revs drop the sound at once, while rising revs ease in at lerpSpeed per second.
        if (mix < _mix) {
            _mix = mix;
        } else {
            _mix = Mathf.Lerp(_mix, mix, Time.deltaTime * lerpSpeed);
        }
        
        // With 3 clips and _mix 0.75, findex is 1.5, so clips 1 and 2 each play at volume 0.5.
        float findex = _mix * (clips.Length - 1);
        int index = Mathf.FloorToInt(findex);
        float weight = findex - index;

        
        for (int i = 0; i < clips.Length; ++i) {
            if (i == index || i == index + 1) {
                if (!sources[i].isPlaying) {
                    sources[i].Play();
                }
            } else {
                sources[i].Stop();
            }
        }

        sources[index].volume = 1.0f - weight;
        if (index + 1 < clips.Length) sources[index + 1].volume = weight;
        
        // The lower clip bends up as weight grows. The upper clip starts bent down by `bend` and
        // reaches pitch 1 at weight 1.
        sources[index].pitch = 1.0f + weight * bend;
        if (index + 1 < clips.Length) sources[index + 1].pitch = 1.0f - (1.0f - weight) * bend;
	}
}
