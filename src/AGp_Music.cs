/*
 * Adds a decoded clip into an interleaved audio buffer. start sets a sample offset and a fade,
 * OnAudioFilterRead adds the next block scaled by gain and the squared fade, and stop either halts
 * at once or lets the clip finish. run_ holds the play state: 1 playing, -1 finishing at the end
 * of the buffer, 0 silent. Update must be called each frame for the fade to advance.
 */
using UnityEngine;

public class AGp_Music {
    public enum LogLevel {
      NoLog,
      Error = 2,
      Verbose,
      VeryVerbose,
    }
    public LogLevel loglevel = LogLevel.NoLog;

  public float [] data_;

  private bool loop_mode_;
  private int sampling_rate_;
  private int channels_count_;
  private int samples_count_;
  private int offset_;
  private int run_;
  private bool initialised = false;
  private AGp_Fade fade_= new AGp_Fade();

  private int force_loop_ = -1;

  public float next_layer_gain = -1;

  private float gain_ = 1.0f;

  public AGp_Music(AudioClip audioclip, int sampling_rate, int channels_count)
  {
    if (audioclip == null) {
      initialised = false;
      return;
    }

    samples_count_ = audioclip.samples;
    // data_ holds every frame for every channel interleaved, so its length is frames times
    // channels.
    data_ = new float[samples_count_ * channels_count];
    audioclip.GetData(data_, 0);
    sampling_rate_ = sampling_rate;
    channels_count_ = channels_count;
    initialised = true;
  }

  public int get_samples_count() {
     return samples_count_;
  }

  public void start(bool loop_mode, float fade_duration, int offset){
    if (!initialised){
      return;
    }

    run_ = 1;
    fade_.FadeIn(fade_duration);
    loop_mode_ = loop_mode;
    // Offsets are counted in interleaved floats, and a negative offset delays playback.
    offset_ = offset*channels_count_;
  }

  public void stop(float fade_duration){
    if (!initialised){
      return;
    }
    fade_.FadeOut(fade_duration);
    if (fade_duration == 0.0f) {
      run_ = 0;
    } else {
      // -1 keeps mixing through the fade and stops at the next wrap of the buffer.
      run_ = -1;
    }
  }

  public void stop_wait_end(){
    run_ = -1;
  }

  public void set_gain(float _gain) {
    gain_ = _gain;
  }

  public void Update(){
    fade_.Update();
  }

  public void OnAudioFilterRead (float[] data, int channels)
  {
    if (!initialised || run_ == 0) {
      return;
    }

    int read_size = data.Length;

    int buffer_size;
    if (force_loop_ > 0) {
      buffer_size = force_loop_;
    } else {
      buffer_size = data_.Length;
    }

    float gain = gain_ * fade_.GetFadeValue();

    // Negative offset example: offset_ -100 with 2048 floats requested writes data[100..2047] from
    // data_[0..1947] and leaves offset_ at 1948.
    if (offset_ + read_size < 0) {
	    offset_ += read_size;
    } else if (offset_ < 0) {
      int pad_size = - offset_;
      for (int i = pad_size; i < read_size; ++i) {
        data[i] += data_[i-pad_size]*gain;
      }
      offset_ += read_size;
    } else if (offset_ + read_size < buffer_size) {
      for (int i = 0; i < read_size; ++i) {
        data[i] += data_[offset_ + i] * gain;
      }
      offset_ += read_size;
    } else {

      // Wrap example: with buffer 10000, offset_ 9000 and read 2048, the last 1000 floats play,
      // then 1048 from the start if still running, leaving offset_ at 1048.
      int first_sub_buffer_size = buffer_size - offset_;
      int second_sub_buffer_size = read_size - first_sub_buffer_size;

      // play the first part
      for (int i = 0; i < first_sub_buffer_size; ++i) {
        data[i] += data_[offset_ + i] * gain;
      }
      offset_ = second_sub_buffer_size;

      // End the sound. Force the run at 0 if not loop mode or if "last_buffer_ had required the end 
      if (run_ < 0) { // "LAST_BUFFER"
  		  run_ = 0;
      }
      if (!loop_mode_) { 
        run_ = 0;
      }  

      // read next part (loop)  
      if (run_ > 0) {
        for (int i = first_sub_buffer_size; i < read_size; ++i) {
          data[i] += data_[i-first_sub_buffer_size]*gain;
        }
      } else {

      }
    }
  }

  public bool isPlaying(){ 
    return run_ == 1 || run_ == -1;
  }

  public int getOffset() {
    return offset_;
  }

  void Log_(string log) {
    Debug.Log("AGp_Music " + log );
  }
  
}
