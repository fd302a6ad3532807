/*
 * Spins its object clockwise at 300 degrees per second, restarting from zero whenever enabled.
 */
using UnityEngine;

public class LoadingBarPlayerReg : MonoBehaviour {

    private float m_angle=0;
	void OnEnable () {
        m_angle = 0f;
	}
	
	void Update () {
        m_angle += Time.deltaTime * 300;
        this.transform.rotation = Quaternion.Euler(0, 0, -m_angle);
	}
}
