using UnityEngine;

public class AssetBundleClass : MonoBehaviour {
}
