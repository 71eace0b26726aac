// Stand-in for the CRI movie player (CriManaPlayer); plain: shows no movie, a movie finishes at once.
using UnityEngine;

public class CriManaPlayer : MonoBehaviour
{
	public enum Status { Stop, Prep, Ready, Playing, PlayEnd, Error }

	public string moviePath { get; set; }
	public Status status { get; private set; }
	public int width { get; private set; }
	public int height { get; private set; }
	public bool frameUpdated { get; private set; }
	public Material movieMaterial { get; private set; }

	public void Play() { status = Status.PlayEnd; }

	public void Stop() { status = Status.Stop; }
}
