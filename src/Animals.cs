/*
 * Scatters 4 to 7 randomly chosen animal prefabs within 50 units of this object, sets each on the
 * active terrain's surface, and parents them under itself.
 */
using UnityEngine;

public class Animals : MonoBehaviour {
    public const int max_count = 8;
	public static Animals Instance;

    public GameObject[] animals_array = new GameObject[13];

    // Use this for initialization

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }


    void Start()
    {
        // Int Random.Range excludes max_count, so count is 4 to 7.
        int count = Random.Range(max_count / 2, max_count);
        for (int i = 0; i < count; ++i)
        {
            Vector3 target_pos = transform.position + Random.insideUnitSphere * 50;
            target_pos.y = Terrain.activeTerrain.SampleHeight(target_pos);//SampleHeight计算Terrain的高度
            CreatOneAnimal(target_pos, Random.Range(0, animals_array.Length));
        }
        Time.timeScale = 1;
    }

	public void CreatOneAnimal(Vector3 pos, int animal_index)
	{
        if (animal_index < 0 || animal_index >= animals_array.Length) {
            return;
        }
		GameObject child = Instantiate(animals_array[animal_index]) as GameObject;
		child.transform.position = pos;
		child.transform.localRotation *= Quaternion.Euler(0, Random.Range(0f, 360f), 0);

		// Copies the prefab's name so the instance carries no "(Clone)" suffix.
		child.name = animals_array[animal_index].name;
		child.transform.parent = transform;
	} 
 
}
