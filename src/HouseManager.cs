/*
 * Fills each child slot with a randomly chosen house prefab when the scene starts. It then picks a
 * texture from the list that matches the house's kind and scales the house by a random factor. The
 * kind is read from the instance's name, so a prefab whose name contains none of the three keys
 * keeps its own texture and position.
 */
using UnityEngine;

public class HouseManager : MonoBehaviour
{
    [SerializeField]
    private GameObject[] HousePrefabs;

    [SerializeField]
    private Texture[] HouseOneMaterials;
    [SerializeField]
    private Texture[] HouseTwoMaterials;
    [SerializeField]
    private Texture[] HouseThreeMaterials;

    [SerializeField, Range(2f, 6f)]
    private float MinimumScale = 2;

    [SerializeField, Range(4f, 6f)]
    private float MaximumScale = 4;

    // Start is called before the first frame update
    void Start()
    {
        foreach (Transform child in transform)
        {
            GameObject House = Instantiate(HousePrefabs[Random.Range(0, HousePrefabs.Length)], child.transform);
            if (House.name.Contains("HouseOne"))
            {
                House.GetComponent<MeshRenderer>().material.mainTexture = HouseOneMaterials[Random.Range(0, HouseOneMaterials.Length)];
            }

            else if (House.name.Contains("HouseTwo"))
            {
                House.GetComponent<MeshRenderer>().material.mainTexture = HouseTwoMaterials[Random.Range(0, HouseTwoMaterials.Length)];
                // HouseTwo is raised 0.66 above its slot. HouseThree is instead placed at a world
                // height of 0.6, keeping the slot's X and Z.
                House.transform.position += new Vector3(0f, 0.66f, 0f);
            }

            else if (House.name.Contains("HouseThree"))
            {
                House.GetComponent<MeshRenderer>().material.mainTexture = HouseThreeMaterials[Random.Range(0, HouseThreeMaterials.Length)];
                House.transform.position = new Vector3(child.transform.position.x, 0.6f, child.transform.position.z);
            }

            // Multiplies the prefab's own scale by a factor drawn from MinimumScale to
            // MaximumScale; a factor of 3, for example, triples every axis.
            House.transform.localScale *= Random.Range(MinimumScale, MaximumScale);

        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
