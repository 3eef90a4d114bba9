/*
 * Seven team values; NONE takes the default zero, the rest one to six.
 */
using UnityEngine;

public enum Team
{
	NONE,
	MANCHESTERCITY,
	REALMADRID,
	CHELSEAFC,
	ACMILAN,
	ARSENAL,
	TOTTENHAM_HOTSPUR
}
