/*
 * Editor-created asset holding the document list that GameManager indexes by ID.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewDocumentDatabase", menuName = "DocumentDatabase")]
public class DocumentDatabase : ScriptableObject {
    public List<Document> database;
}
