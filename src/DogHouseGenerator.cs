/*
 * When it wakes, places a dog house at this object's origin with probability SpawnChance and gives
 * it a random texture from the list.
 */
using UnityEngine;

public class DogHouseGenerator : MonoBehaviour
{
    [SerializeField]
    private GameObject DogHousePrefab;

    [SerializeField, Range(0f, 1f)]
    private float SpawnChance = 0.5f;

    [SerializeField]
    private Texture[] DogHouseTextures;
    private void Awake()
    {
        // The float draw lies in [0, 1], so a SpawnChance of 0 never spawns and 1 spawns unless
        // the draw is exactly 1.
        if (Random.Range(0f, 1f) < SpawnChance)
        {
            GameObject DogHouse = Instantiate(DogHousePrefab, transform);
            DogHouse.GetComponent<MeshRenderer>().material.mainTexture = DogHouseTextures[Random.Range(0, DogHouseTextures.Length)];
            DogHouse.transform.localPosition = new Vector3(0,0,0);
            DogHouse.transform.localScale = new Vector3(0.7609125f,0.4391f,0.4428f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
