/*
 * Base for steps that run over every loaded block after level loading.
 */
using UnityEngine;

public abstract class PostLoader : MonoBehaviour {

	public abstract void PostLoad(LoadedBlock[] blocks);
}
