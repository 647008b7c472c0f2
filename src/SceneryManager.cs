/*
 * Slides the scenery root at a constant velocity. On a fixed cycle it destroys tagged environment
 * pieces that are more than 100 units behind the camera on z and outside its view. In the same
 * pass it removes emptied generators and adds the next root segment when a root generator is down
 * to one child. Frustum planes are computed once in Start, so they match the camera's pose at that
 * moment only.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneryManager : MonoBehaviour {

    [SerializeField]
    private Camera TopCamera;

    public Vector3 SlideSpeed;
    private Plane[] FrustrusPlanes;

    [SerializeField]
    private List<RootLevelGenerator> RootGenerators;
    [SerializeField]
    private float RemoveCycle = 0.51f;

	// Use this for initialization
	void Start () {
	    if(TopCamera == null) {
            TopCamera = Camera.main;
        }
        FrustrusPlanes = GeometryUtility.CalculateFrustumPlanes(TopCamera);

        RegisterRootGenerators();

        InvokeRepeating("RemoveObsoleteElements", RemoveCycle, RemoveCycle);
	}
	
	// Update is called once per frame
	void Update () {
        // Translate works in local space by default, so SlideSpeed follows this object's own axes.
        transform.Translate(SlideSpeed * Time.deltaTime);
	}

    public void RegisterRootGenerators() {
        RootGenerators.Clear();
        RegisterRootGeneratorsRecursive(this.gameObject);
    }

    private void RegisterRootGeneratorsRecursive(GameObject generator) {
        if(generator.GetComponent<RootLevelGenerator>() != null) {
            RootGenerators.Add(generator.GetComponent<RootLevelGenerator>());
        }

        foreach(Transform child in generator.transform) {
            RegisterRootGeneratorsRecursive(child.gameObject);
        }
    }

    public bool IsObjectCameraObsolete(Transform objectTransform) {

        // Same test as the cleanup pass: more than 100 units behind the camera on z, with collider
        // bounds outside the stored frustum.
        if(objectTransform.position.z < TopCamera.transform.position.z-100f && GeometryUtility.TestPlanesAABB(FrustrusPlanes, objectTransform.collider.bounds) == false)
            return true;

        return false;
    }


    private void RemoveObsoleteElements() {
        RegisterRootGenerators();

        GameObject[] objects = GameObject.FindGameObjectsWithTag("EnvironmentElement");

        foreach(GameObject obj in objects) {

            if(obj.transform.position.z < TopCamera.transform.position.z - 100f && obj.collider != null && GeometryUtility.TestPlanesAABB(FrustrusPlanes, obj.collider.bounds) == false) {
                obj.renderer.material.color = Color.red;
                Destroy(obj, 0.25f);
            }
        }

        GameObject[] generators = GameObject.FindGameObjectsWithTag("EnvironmentGenerator");

        foreach(GameObject gen in generators) {
            Generator scr = gen.GetComponent<Generator>();

            // A generator with no children left is removed; a root generator with one child left
            // adds the next segment and is destroyed at once.
            if(gen.transform.childCount == 0)
                Destroy(gen,0.25f);
            else if(gen.transform.childCount == 1 && scr != null && scr is RootLevelGenerator) {
                GenerateNextRootElement();
                Destroy(gen);
            }
        }
    }

    private void GenerateNextRootElement() {

        // Needs at least one registered root generator and takes the last one found in the
        // depth-first walk.
        RootLevelGenerator generator = RootGenerators[RootGenerators.Count - 1];

        if(generator == null || generator.NextRootElement == null || generator.RootLevelEndPoint == null)
            return;

        GameObject newElement = Instantiate(generator.NextRootElement) as GameObject;

        if(newElement == null) {
            print("null object created");
        }

        newElement.transform.position = generator.RootLevelEndPoint.position;
        newElement.transform.rotation = generator.RootLevelEndPoint.rotation;
        newElement.transform.parent = this.transform;

        RootLevelGenerator rootLvl = newElement.GetComponent<RootLevelGenerator>();

        // Only a new element that is not itself a root generator is filled at once through
        // Generate(0).
        if(rootLvl == null && newElement.GetComponent<Generator>() != null)
            newElement.GetComponent<Generator>().Generate(0);
    }
}
