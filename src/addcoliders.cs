/*
 * Empty plain class, not a MonoBehaviour, with no behaviour.
 */
using UnityEngine;

public class addcoliders 
{

}
