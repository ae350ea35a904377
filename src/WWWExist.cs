/*
 * Bundles a WWW request with an existence-check type and remaining time.
 */
using UnityEngine;
public class WWWExist {
    public WWWExistType _existType;
    public float surplusTime;
    public WWW www;
}
