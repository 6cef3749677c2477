/*
 * Component whose Start and Update are empty, so it does nothing per frame.
 */
using UnityEngine;

public class RoomManager : MonoBehaviour
{
	void Start ()
	{
	
	}

	void Update ()
	{
	
	}
}
