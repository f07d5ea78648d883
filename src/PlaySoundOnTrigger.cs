/*
 * Empty component; attaching it adds no behaviour of its own.
 */
using UnityEngine;

public class PlaySoundOnTrigger : MonoBehaviour
{

	
}
