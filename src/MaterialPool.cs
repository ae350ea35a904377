/*
 * Pools Material copies keyed by Resources path; each new object is a fresh Material built from
 * the loaded asset, so changes to a pooled copy leave the shared asset alone, and nothing is reset
 * when one is taken or returned.
 */
using UnityEngine;

public class MaterialPool : ObjectPool<Material> {

    public static MaterialPool Instance { get { return ResourcesManager.Instance.materialPool; } }

    protected override Material OnCreateObject(string _name ) {
        return new Material(Resources.Load(_name) as Material);
    }

    protected override void OnResumeObject(Material _object) {
    }

    protected override void OnRevertObject(Material _object) {
    }

    protected override void OnDestoryObject(Material _object) {
        if(_object != null) {
            Object.Destroy(_object);
        }
    }
}
