/*
 * Holds a Character value set in the inspector; Start and Update are empty.
 */
using UnityEngine;

public class IllustMainAlbumTitleController : MonoBehaviour
{
    public Character        character;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public enum Character : int
    {
      Common = 0,
      Kakeru,
      Satoru,
      Shiki,
    }
}
