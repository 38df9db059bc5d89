/*
 * Builds a JSON description of a scene object for export: a numeric type, a model id and, for each
 * assigned box collider, a flat four-point outline. GetJsonObject calls GetCollidersLocalCorners,
 * which moves each collider's world-space corners into this object's local space. It then keeps
 * four of those corners and only their x and z values. Subclasses override GetJsonObject, call the
 * base version first and append their own fields to the object it returns.
 */
using System.Collections.Generic;
using SyvaNix.Common;
using Extensions;
using UnityEngine;

// BaseExportData is common class for all game objects, which should be exported to json by editor 
public class BaseExportData : MonoBehaviour, IJsonExportable
{
    public string             Info;
    public EObjectType        objectType = EObjectType.Undefined;
    public int                prefabId;
    
    public BoxCollider[]      boxColliders;
    public int                index = -1;
    
    private readonly int[] colliderGizmoVerticesIndices =
    {
        1, 0, // left-left
        0, 4,
        4, 5, // right-right
        5, 1,
        1, 3, // left-right (top side)
        3, 2,
        2, 0, // right-left (bottom side)
        2, 6, // bottom angles
        6, 7,
        7, 3,
        7, 5,
        6, 4,
    };

    /// <summary>
    /// Returns one corner list per non-null entry of boxColliders, in the same order. Null slots
    /// are skipped, so a position in the result can differ from the same collider's position in
    /// boxColliders.
    /// </summary>
    public List<List<Vector3>> GetCollidersLocalCorners()
    {
        var result = new List<List<Vector3>>();

        foreach (var collider in boxColliders)
        {
            if (collider != null)
            {
                var points = new List<Vector3>();
                var worldPoints = collider.GetWorldCorners();
                foreach (var point in worldPoints)
                {
                    points.Add(transform.InverseTransformPoint(point));
                }
                result.Add(points);
            }
        }

        return result;
    }

    public virtual JSONObject GetJsonObject()
    {
        var result = new JSONObject( JSONObject.Type.OBJECT );

        // An undefined type is only logged; export goes on and writes the undefined value's
        // integer.
        if (objectType == EObjectType.Undefined)
        {
            LogWraper.LogError("ERROR: BaseExportData: objectType is undefined in object: " + name);
        }

        // Type and model id are written as strings, not JSON numbers.
        result.AddField("type", ((int)objectType).ToString());
        result.AddField("modelId", prefabId.ToString());

        var collidersJson = new JSONObject( JSONObject.Type.ARRAY );
        var colliders = GetCollidersLocalCorners();

        foreach (var colliderCorners in colliders)
        {
            var colliderJson = new JSONObject( JSONObject.Type.OBJECT );
            var verticesJson = new JSONObject( JSONObject.Type.ARRAY );

            // Picks four corners in this fixed order; each corner list needs at least six entries
            // for index 5 to exist.
            var cornerIndices = new int[] { 1, 0, 4, 5 };
            foreach (var i in cornerIndices)
            {
                var vertJSON = new JSONObject( JSONObject.Type.ARRAY );
                var corner = colliderCorners[i];
                // Only x and z are written, so each vertex is an [x, z] pair and the local height
                // is dropped.
                vertJSON.Add(new JSONObject( corner.x ));
                vertJSON.Add(new JSONObject( corner.z ));
                verticesJson.Add(vertJSON);
            }
            
            colliderJson.AddField("vertices", verticesJson);
            collidersJson.Add(colliderJson);
        }
        
        // When no collider is left after the null filter, the colliders key is left out rather
        // than written as an empty array.
        if (collidersJson.list.Count > 0)
        {
            result.AddField("colliders", collidersJson);
        }
        return result;
    }
    
    /// <summary>
    /// Editor context menu entry that logs this object's JSON as a warning, for a quick check.
    /// </summary>
    [ContextMenu("TestJson")]
    public void TestJson() {
        SyvaNix.Common.LogWraper.LogWarning(GetJsonObject().ToString());
    } 
    
    [ContextMenu("Set right prefab name")]
    public virtual void SetRightPrefabName()
    {
        // ignore
    }
}
