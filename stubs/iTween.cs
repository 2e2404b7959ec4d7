// Stand-in for the iTween animation library: there is no renderer, so a shake changes nothing.
using UnityEngine;

public class iTween
{
  public static void ShakeScale(GameObject target, Vector3 amount, float time)
  {
  }
}
