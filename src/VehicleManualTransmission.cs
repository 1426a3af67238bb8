/*
 * Lets the ] and [ keys move the VehicleEngine's gear up and down by one, kept between -1 and
 * numberOfGears.
 */
using UnityEngine;

public class VehicleManualTransmission : MonoBehaviour {

    VehicleEngine engine;
    
    void Start(){
        engine = GetComponent(typeof(VehicleEngine)) as VehicleEngine;
    }

    void Update(){
        if (Input.GetKeyDown(KeyCode.RightBracket)) { 
            engine.gearIndex++; 
        }

        if (Input.GetKeyDown(KeyCode.LeftBracket)) { 
            engine.gearIndex--;
        }

        engine.gearIndex = Mathf.Clamp(engine.gearIndex, -1, engine.numberOfGears);
    }
}
