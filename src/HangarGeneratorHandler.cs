using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;


/// <summary>
/// Hangar scene controller. It refreshes the container bars and turns taps on generator containers
/// into harvests.
/// </summary>
[AddComponentMenu("Scripts/Resources/Hangar Generator Handler")]
public class HangarGeneratorHandler : MonoBehaviour
{
    #region Prefab Fields

    //The notification displayed while the player starts a single upgrade step

    public ResourcePickupNotificationGUI PickupNotificationPrefab;

    //The audioclip played when the player starts a single upgrade
    public AudioClip PickupSound;

    //The effect that is played when the player collects the resources
    public GameObject CollectResourceEffect;

    #endregion

    #region Fields

    //contains references to the packets that arrive when someone mines a resource
    public ResourceRepresentationOracle ResourceRepresentations;

    //Contains the representation objects for resource containers in the hangar scene.
    public ResourceRepresentation[] ResourceContainers;

    //Contains the representation objects for resource bars in the hangar scene.
    public ResourceRepresentation[] ResourceBars;

    //how many resource bars are being animated right now
    private int _AnimatedBars = 0;

    //holds a reference to the object that was touched
    private GameObject _TouchObject = null;

    #endregion

    #region Unity

    //Set the initial values on the display
    void OnEnable()
    {
        //setup all generators
        GeneratorHandler.InitializeGenerators();

        //setup bars
        StartCoroutine("SetupBars");
    }

    //Check every frame for touches
    void Update()
    {
        //Checks if the user clicked on a generator
        CheckInput();
    }
    #endregion

    #region Private Functions

    //Check if the user has touched down and released on the same object in the mining are,
    //which contains the resource generator's asteroids.
    private void CheckInput()
    {
        //do it only if the user touched the screen
        if (Input.touchCount > 0)
        {
            // Only the first touch is tracked. Multi-touch is ignored.
            Touch tch = Input.GetTouch(0);
            //if the touch began...
            if (tch.phase == TouchPhase.Began)
            {
                // A press on UI or on nothing leaves no object from an earlier tap behind.
                _TouchObject = null;
                // UI elements under the finger block world taps, so buttons over the scene don't
                // also trigger harvests.
                if (IsInputShielded())
                {
                    return;
                }
                //then check if a packet is in the ray of the touch. If something is
                //in the touch's ray, cache it until the input has ended.
                Ray ray = Camera.main.ViewportPointToRay(Camera.main.ScreenToViewportPoint(tch.position));
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    //update touched object
                    _TouchObject = hit.collider.gameObject;
                }
            }
            //if the touch ended...
            if (tch.phase == TouchPhase.Ended)
            {
                //check again if something was hit. If something was hit, and the
                //current hit object is the same as the cached object, kill the object.
                if (IsInputShielded())
                {
                    return;
                }
                Ray ray = Camera.main.ViewportPointToRay(Camera.main.ScreenToViewportPoint(tch.position));
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    // A tap counts only when press and release hit the same collider, so a drag
                    // from one object to another doesn't harvest.
                    if (_TouchObject == hit.collider.gameObject)
                    {
                        //do other case handling here...
                        GetFocusedContainer(hit);
                    }
                }
            }
        }
    }

    /* Returns true if the input got shielded */
    bool IsInputShielded()
    {
        //Create the eventsystem event data...
        PointerEventData pointerData = new PointerEventData(EventSystem.current)
        {
            position = Input.GetTouch(0).position
        };
        List<RaycastResult> raycastResults = new List<RaycastResult>();
        // Any valid UI raycast result counts as a shield, whichever element it is.
        EventSystem.current.RaycastAll(pointerData, raycastResults);
        foreach (RaycastResult result in raycastResults)
        {
            if (result.isValid)
            {
                Debug.LogWarning(" Nope, " + result.gameObject.name + " shielded the input.");
                return true;
            }
        }
        return false;
    }

    //A function that checks whether the player has touched a resource container
    private void GetFocusedContainer(RaycastHit target)
    {
        foreach (ResourceRepresentation rep in ResourceContainers)
        {
            if (rep.Representation == target.transform.gameObject)
            {
                GeneratorCameraHandler handler = FindObjectOfType<GeneratorCameraHandler>();

                // Harvesting needs the camera within 1 unit of the generator view target.
                // Otherwise the first tap only moves the camera.
                if (handler != null
                    && Vector3.Distance(Camera.main.transform.position, handler.CameraTarget.position) < 1)
                {
                    // Both calls read the amount before HarvestResource resets it. After the
                    // harvest the amount is roughly zero.
                    if (GeneratorHandler.GetCurrentAmount(rep.ResourceType) > 1)
                    {
                        //visualize packets flying about
                        StartCoroutine(VisualizeResources(rep.ResourceType,
                                                          GeneratorHandler.GetCurrentAmount(rep.ResourceType),
                                                          target.point));

                        //harvest the resource.
                        GeneratorHandler.HarvestResource(rep.ResourceType);
                        // The broadcast goes to the GUI and its children. Listeners are optional.
                        ResourceStorageGUI gui = FindObjectOfType<ResourceStorageGUI>();

                        if (gui != null)
                        {
                            gui.BroadcastMessage("OnResourceHarvested", SendMessageOptions.DontRequireReceiver);
                        }

                        GameObject collectEffect = Instantiate(CollectResourceEffect,
                                               target.point,
                                               Quaternion.identity) as GameObject;
                        Destroy(collectEffect, 2f);

                        //set the bar status for the selected type
                        foreach (ResourceRepresentation repr in ResourceBars)
                        {
                            // Only the first bar of the matching type is animated.
                            if (repr.ResourceType == rep.ResourceType)
                            {
                                StartCoroutine(AnimateBarByType(repr));
                                break;
                            }
                        }
                    }
                }
                else
                {
                    //change camera pos
                    GetComponent<GeneratorCameraHandler>().ChangeCameraPosition();
                }
                // Stops after the first container matching the tapped object.
                break;
            }
        }

        // Tapping a child of an inspected ship also moves the camera, unless the inspector has
        // locked it.
        if (target.transform.parent != null
            && target.transform.parent.GetComponent<HangarShipInspector>() != null
            && !HangarShipInspector.IsCameraLocked)
        {
            //place camera where the ship is
            GetComponent<GeneratorCameraHandler>().ChangeCameraPosition();
        }
    }

    //A function that sets up each resource bar
    private void SetupBarByType(ResourceRepresentation Representation)
    {
        //do the general setup for the bars
        double amount = GeneratorHandler.GetCurrentAmount(Representation.ResourceType);
        int maxCapacity = GeneratorHandler.GetMaxCapacity(Representation.ResourceType);

        // The -1 from an unknown generator gives a negative value, which Clamp01 later turns
        // into 0.
        float scaleAmount = (float)(amount / maxCapacity);

        // A capacity of 0 (level 0) divides to NaN or infinity, so the bar shows empty.
        if (float.IsNaN(scaleAmount) || float.IsInfinity(scaleAmount))
        {
            scaleAmount = 0;
        }

        //get the transform reference
        Transform trans = Representation.Representation.transform;
        trans.localScale = new Vector3(trans.localScale.x, Mathf.Clamp01(scaleAmount), trans.localScale.z);
    }

    //A coroutine that sets up the resource bars
    private IEnumerator SetupBars()
    {
        //don't update bars if they're being animated
        while (enabled)
        {
            // Periodic refresh pauses while any harvest animation runs, so it won't overwrite the
            // lerp.
            if (_AnimatedBars <= 0)
            {
                //update the hangar bars
                foreach (ResourceRepresentation representation in ResourceBars)
                {
                    SetupBarByType(representation);
                }
            }

            // Refreshes four times a second instead of every frame.
            yield return new WaitForSeconds(0.25f);
        }
    }

    //A wrapper to animate the amounh being increased by mining
    private IEnumerator AnimateBarByType(ResourceRepresentation Representation)
    {
        //shield the bars from updating
        _AnimatedBars++;

        // Called just after harvesting, so the target is usually an almost empty bar and the
        // animation shrinks it from its old height.
        double amount = GeneratorHandler.GetCurrentAmount(Representation.ResourceType);
        int maxCapacity = GeneratorHandler.GetMaxCapacity(Representation.ResourceType);

        float scaleAmount = (float)(amount / maxCapacity);

        //just in case
        if (float.IsNaN(scaleAmount) || float.IsInfinity(scaleAmount))
        {
            scaleAmount = 0;
        }

        Transform trans = Representation.Representation.transform;

        //animate the increase of the bar
        float time = 0;
        float animTime = 3;
        Animator flashAnim = trans.GetComponentInChildren<Animator>();

        if (flashAnim != null)
        {
            flashAnim.SetTrigger("flash");
        }

        Vector3 originalScale = trans.localScale;
        Vector3 targetScale = new Vector3(trans.localScale.x, Mathf.Clamp01(scaleAmount), trans.localScale.z);

        // Time stops short of animTime, so the bar may end just below its target until the next
        // periodic refresh.
        while (time < animTime)
        {
            trans.localScale = Vector3.Lerp(originalScale, targetScale, time / animTime);
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // Must always run to release the pause on periodic updates. If the coroutine is stopped
        // early, the counter stays raised.
        _AnimatedBars--;
    }



    //A coroutine that instantiates clickable packets
    private IEnumerator VisualizeResources(ResourceTypes ResourceType, double Amount, Vector3 Position)
    {
        //get the represented object
        GameObject resourceObj = null;
        foreach (ResourceRepresentation repr in ResourceRepresentations.representations)
        {
            if (repr.ResourceType == ResourceType)
            {
                resourceObj = repr.Representation;
                break;
            }
        }

        if (resourceObj == null)
        {
            yield break;
        }

        // One packet per 100 units, with at least one. For example, 350 gives 3 packets of 116
        // each, and the remainder is dropped in the display.
        int packetCount = Mathf.Max(1, (int)(Amount / 100f));

        for (int i = 0; i < packetCount; i++)
        {
            //Instantiate the packets and fling them about
            GameObject packet = Instantiate(resourceObj, Position, Quaternion.identity) as GameObject;

            //start deleting the object
            StartCoroutine(HandleResourceCollection(packet, ResourceType, (int)(Amount / packetCount)));

            //fling them about
            Vector3 targetPos = Camera.main.transform.position + Vector3.up * 3 + Random.insideUnitSphere * 3;

            // The impulse grows with distance, so farther packets are thrown harder toward a point
            // near the camera.
            packet.rigidbody.AddForce((targetPos - packet.transform.position) * 1.25f, ForceMode.Impulse);
        }
    }

    //A coroutine that handles resource collection
    private IEnumerator HandleResourceCollection(GameObject resource, ResourceTypes resType, int amount)
    {
        //play a little wait animation for the resource pickup notification
        yield return new WaitForSeconds(1f + Random.Range(0f, 0.5f));

        Destroy(resource);

        // A temporary holder for the pickup sound, removed after 3 seconds.
        GameObject soundObj = new GameObject("resourceSound");
        AudioManager.PlaySoundOnTarget(null, soundObj, PickupSound, false);
        Destroy(soundObj, 3f);

        GameObject parent = new GameObject("pickupParent");
        // The two insideUnitCircle calls sample independently, so x and y come from different
        // random points.
        parent.transform.position = Camera.main.transform.position + Vector3.forward * 3 + new Vector3(Random.insideUnitCircle.x, Random.insideUnitCircle.y);

        ResourcePickupNotificationGUI notification =
           Instantiate(PickupNotificationPrefab) as ResourcePickupNotificationGUI;
        notification.transform.SetParent(parent.transform, false);
        notification.InitializeResourcePickupGUI(resType, amount);
        // Scaled down after parenting, presumably because the prefab is sized in UI units.
        parent.transform.localScale = Vector3.one * 0.033f;
    }

   

    #endregion
}
