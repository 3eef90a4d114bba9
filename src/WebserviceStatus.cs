using UnityEngine;

/**
 * Indicates the status of the webservice.
 */
public enum WebserviceStatus {
	/// <summary>
	/// DOWN is zero and is therefore the default value.
	/// </summary>
	DOWN,
	WAITING,
	UP
}
