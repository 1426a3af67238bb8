/*
 * Shifts the VehicleEngine's gear each frame from engine RPM: reverse forces gear -1, otherwise it
 * drops a gear below changeDownRPM and rises one above changeUpRPM, emitting exhaust for one
 * second per shift when an emitter is set.
 */
using UnityEngine;
using System.Collections;

public class VehicleAutoTransmission : MonoBehaviour {
    public bool reverse = false;
    public float changeDownRPM = 2100f;
    public float changeUpRPM = 5500f;

    public ParticleEmitter exhaust;

    VehicleEngine engine;

    void Start(){
        engine = GetComponent(typeof(VehicleEngine)) as VehicleEngine;
        engine.gearIndex = 1;
    }
    IEnumerator BlowSmoke() {
        exhaust.emit = true;
        yield return new WaitForSeconds(1f);
        exhaust.emit = false;
    }
    void Update(){
        if (reverse) {
            engine.gearIndex = -1;
        } else {
            // Leaving reverse goes back to first gear.
            int index = Mathf.Max(engine.gearIndex, 1);
            if (engine.motorRPM < changeDownRPM && index > 1) {
                if (exhaust != null) {
                    StartCoroutine(BlowSmoke());
                }
                index--;
            }
            if (engine.motorRPM > changeUpRPM) {
                if (exhaust != null) {
                    StartCoroutine(BlowSmoke());
                }
                index++;
            }
            // Upshifts stop at numberOfGears, so with 5 gears a computed 6 stays 5.
            engine.gearIndex = Mathf.Clamp(index, -1, engine.numberOfGears);
        }
    }
}
