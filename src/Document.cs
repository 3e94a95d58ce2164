/*
 * Asset pairing a document ID and title with its page texture.
 */
using UnityEngine;

public class Document : ScriptableObject {
	public string documentID;
	public string title;
	public Texture2D texture;
}
