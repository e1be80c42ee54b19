/*
 * A component with no fields or behaviour, so adding it does nothing.
 */
using UnityEngine;

namespace DalvoRia
{
	public class MaterialFloat : MonoBehaviour
	{
	}
}
