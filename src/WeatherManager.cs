/*
 * Keeps rain, snow and wind emitters that ease toward a weather chosen through static calls on a
 * single instance. Awake copies each template into a live emitter at z = -4, records its rate as
 * the original, then clears everything so no weather shows at first. Start parents the copies to
 * the camera, and each frame the live emission rates move a fraction lerpSpeed of the way toward
 * their targets times weatherIntensity. The static setWeather methods change only the target
 * arrays, zeroing them or restoring the originals, so every change fades in or out over time.
 */
using UnityEngine;

public class WeatherManager : MonoBehaviour {
    /// <summary>
    /// The first instance becomes current; the static setters and Update read its arrays.
    /// </summary>
    private static WeatherManager current;

    public ParticleSystem[] rainEmitterTemplates;
    public ParticleSystem[] snowEmitterTemplates;
    public ParticleSystem[] windEmitterTemplates;

    private ParticleSystem[] rainEmitters;
    private ParticleSystem[] snowEmitters;
    private ParticleSystem[] windEmitters;

    /// <summary>
    /// Each template's emission rate as it was at Awake, used to restore a weather type.
    /// </summary>
    private float[] rainEmitOrig;
    private float[] snowEmitOrig;
    private float[] windEmitOrig;

    /// <summary>
    /// Target rates that Update eases the live emitters toward; the setters write these.
    /// </summary>
    private float[] rainEmitRates;
    private float[] snowEmitRates;
    private float[] windEmitRates;

    public float lerpSpeed = .05f;
    public float weatherIntensity = 1f;

    void Awake() {
        //set static instance
        if (current == null)
            current = this;
        else
            Debug.LogWarning("Attempted to instantiate a second cameracontrol");

        //create empty arrays for storing peregenerated emitters
        rainEmitRates = new float[rainEmitterTemplates.Length];
        rainEmitters = new ParticleSystem[rainEmitterTemplates.Length];

        //instantiate pregenerated rain emitters
        for (int i = 0; i < rainEmitterTemplates.Length; i++) {
            //store emitters
            rainEmitters[i] = Instantiate(rainEmitterTemplates[i], new Vector3(rainEmitterTemplates[i].transform.position.x, rainEmitterTemplates[i].transform.position.y, -4), rainEmitterTemplates[i].transform.rotation) as ParticleSystem;
            // The template's rate becomes the initial target, and it is the value copied into the
            // originals below.
            rainEmitRates[i] = rainEmitterTemplates[i].emissionRate;
        }

        //create empty arrays for storing peregenerated emitters
        snowEmitRates = new float[snowEmitterTemplates.Length];
        snowEmitters = new ParticleSystem[snowEmitterTemplates.Length];

        //instantiate pregenerated snow emitters
        for (int i = 0; i < snowEmitterTemplates.Length; i++) {
            //store emitters
            snowEmitters[i] = Instantiate(snowEmitterTemplates[i], new Vector3(snowEmitterTemplates[i].transform.position.x, snowEmitterTemplates[i].transform.position.y, -4), snowEmitterTemplates[i].transform.rotation) as ParticleSystem;
            snowEmitRates[i] = snowEmitterTemplates[i].emissionRate;
        }

        //create empty arrays for storing peregenerated emitters
        windEmitRates = new float[windEmitterTemplates.Length];
        windEmitters = new ParticleSystem[windEmitterTemplates.Length];

        //instantiate pregenerated wind emitters
        for (int i = 0; i < windEmitterTemplates.Length; i++) {
            //store emitters
            windEmitters[i] = Instantiate(windEmitterTemplates[i], new Vector3(windEmitterTemplates[i].transform.position.x, windEmitterTemplates[i].transform.position.y, -4), windEmitterTemplates[i].transform.rotation) as ParticleSystem;
            windEmitRates[i] = windEmitterTemplates[i].emissionRate;
        }

        //store base emission rates
        rainEmitOrig = (float[])rainEmitRates.Clone();
        // The originals are cloned before clearWeather zeroes the target arrays, so the later
        // restores still have the real rates.
        snowEmitOrig = (float[])snowEmitRates.Clone();
        windEmitOrig = (float[])windEmitRates.Clone();

        // The live and target rates both start at zero, so no weather appears until a setter is
        // called.
        clearWeather();
    }

    // Use this for initialization
    void Start() {
        for (int i = 0; i < rainEmitterTemplates.Length; i++) {
            // Parenting to the camera makes the emitters follow the view.
            rainEmitters[i].transform.parent = CameraControl.current.transform;
        }
        for (int i = 0; i < snowEmitterTemplates.Length; i++) {
            snowEmitters[i].transform.parent = CameraControl.current.transform;
        }
        for (int i = 0; i < windEmitterTemplates.Length; i++) {
            windEmitters[i].transform.parent = CameraControl.current.transform;
        }
    }

    // Update is called once per frame
    void Update() {
        lerpEmission(current.rainEmitters, current.rainEmitRates);
        lerpEmission(current.snowEmitters, current.snowEmitRates);
        lerpEmission(current.windEmitters, current.windEmitRates);
    }

    private static void lerpEmission(ParticleSystem[] emitters, float[] emitRates) {
        for (int i = 0; i < emitters.Length; i++) {
            // This moves a fixed fraction per frame: with a current rate of 0, a target of 100,
            // intensity 1 and lerpSpeed 0.05, the rate reaches 5 after one frame and 9.75 after
            // two, so the fade speed depends on frame rate.
            emitters[i].emissionRate = Mathf.Lerp(emitters[i].emissionRate, emitRates[i] * current.weatherIntensity, current.lerpSpeed);
        }
    }

    void clearWeather() {
        haltEmission(rainEmitters, rainEmitRates);
        haltEmission(snowEmitters, snowEmitRates);
        haltEmission(windEmitters, windEmitRates);
    }

    /// <summary>
    /// Unlike zeroEmission, this also sets the live rate to zero, stopping emission at once instead
    /// of fading it.
    /// </summary>
    void haltEmission(ParticleSystem[] emitters, float[] emitRates) {
        for (int i = 0; i < emitters.Length; i++) {
            emitters[i].emissionRate = 0;
            emitRates[i] = 0;
        }
    }

    static void zeroEmission(float[] emitRates) {
        for (int i = 0; i < emitRates.Length; i++) {
            emitRates[i] = 0;
        }
    }
    static void restoreEmission(float[] emitRates, float[] origEmitRates) {
        for (int i = 0; i < emitRates.Length; i++) {
            emitRates[i] = origEmitRates[i];
        }
    }

    /// <summary>
    /// Only the targets are zeroed, so the current weather fades out over following frames.
    /// </summary>
    public static void setWeatherClear() {
        zeroEmission(current.rainEmitRates);
        zeroEmission(current.snowEmitRates);
        zeroEmission(current.windEmitRates);
    }

    public static void setWeatherRain() {
        print("rain time");
        // Each setter restores one type and zeroes the other two, so exactly one weather fades in
        // while the rest fade out.
        restoreEmission(current.rainEmitRates, current.rainEmitOrig);
        zeroEmission(current.snowEmitRates);
        zeroEmission(current.windEmitRates);
    }
    public static void setWeatherSnow() {
        print("snow time");
        zeroEmission(current.rainEmitRates);
        restoreEmission(current.snowEmitRates, current.snowEmitOrig);
        zeroEmission(current.windEmitRates);
    }
    public static void setWeatherWind() {
        print("wind time");
        zeroEmission(current.rainEmitRates);
        zeroEmission(current.snowEmitRates);
        restoreEmission(current.windEmitRates, current.windEmitOrig);
    }
    public static void setWeatherFog() {
        Debug.LogWarning("Fog has not been implemented yet. Weather is being set to 'clear'.");
        // Fog falls back to clear, zeroing every target.
        setWeatherClear();
    }
}
