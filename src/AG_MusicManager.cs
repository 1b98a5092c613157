/*
 * Empty MonoBehaviour that declares no fields and handles no Unity messages.
 */
using UnityEngine;

public class AG_MusicManager : MonoBehaviour
{
    

}
