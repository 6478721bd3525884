/*
 * Shows exactly one feather effect matching a rarity value, and swaps the shader of the cross
 * particle renderer on wake. Init must be called before Start, because Start reads the stored
 * rarity only once to choose which feather stays active.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUCostumeGachaFeather : MonoBehaviour {
	public Animator animator = null;

	// 羽のエフェクトのゲームオブジェクト
	public GameObject[] feathers = null;

    [SerializeField] private ParticleSystemRenderer cross = null;

    // ヴァンダルや、レア
    int _rarity = 1;

    /// <summary>
    /// Rarity set after Start has run has no visible effect.
    /// </summary>
    public void Init (int rarity = 1) {
		_rarity = rarity;
	}

	void Start (){

		for (int i = 0; i < feathers.Length; i++) {
			var f = feathers [i];
			f.SetActive (false);
		}
		int no = 0;

		// Rarity 4 picks feathers[2], 3 picks feathers[1], and every other value, including the
		// default 1, picks feathers[0], so feathers needs three entries for rarity 4.
		if (_rarity == 4) {
			no = 2; // 金レア
		}
		else if (_rarity == 3) {
			no = 1; // 銀レア
		}
		else {
			no = 0; // N
		}

		feathers [no].SetActive (true);
	}

	void Update () {

	}

	void OnComplete () {
		Destroy (this.gameObject);
	}


    void Awake()
    {
        ConnectShader(cross, "Mobile/Particles/Additive");
    }

    /// <summary>
    /// Leaves the current shader in place when the renderer has no material or Shader.Find returns
    /// no shader of that name.
    /// </summary>
    private void ConnectShader(ParticleSystemRenderer psr, string shaderName)
    {
        Material mat = psr.material;

        if (mat != null)
        {
            Shader shader = Shader.Find(shaderName);
            if (shader)
            {
                psr.material.shader = shader;
            }
        }
    }

    private void ConnectShader(GameObject obj, string shaderName)
    {
        Material mat = obj.GetComponent<Image>().material;

        if (mat != null)
        {
            Shader shader = Shader.Find(shaderName);
            if (shader)
            {
                mat.shader = shader;
            }
        }
    }
}
