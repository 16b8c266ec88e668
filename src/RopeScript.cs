/*
 * Grows a chain of rope nodes, each joined to the next by a DistanceJoint2D, from this object
 * toward the janitor as GameStatus.instance.gameStage advances. In stage 1, FixedUpdate adds one
 * node per physics step until the janitor is within half a spacing, then ties the end to the
 * janitor and moves the game on. Stage 5 fills the whole gap at once, stage 6 ties the end to the
 * janitor again, and stage 7 breaks the rope once.
 */
using System.Collections.Generic;
using UnityEngine;

public class RopeScript : MonoBehaviour
{
	public static RopeScript instance;

	public List<GameObject> nodes = new List<GameObject>();
	public int ropeStage;
	public float nodeSpacing = 2f;

	public GameObject playButton;
	public GameObject janitor;
	public GameObject nodePrefab;
	public GameObject lastNode;
	public Transform hook;
    public RopeScript ropeScript;
    int breakPoint;

	bool ropeBroke;
	float nodeSpacingScaled;
	Vector3 blastedScaledPosition;
	float nodeDistance;


    /// <summary>
    /// Keeps the first RopeScript as instance; any later one destroys its own game object.
    /// </summary>
    void Awake()
	{
		if (instance == null)
			instance = this;
		else if (instance != this) {
			Destroy (gameObject);
			return;
		}
	}
	void Start()
	{
		ropeStage = 0; // ropeStage : 0 - to be created | 1 - waiting an event to start | 2 - revealed | 3 - blasted
        // Spacing in world units; with nodeSpacing 2 and scaleFactor 1.5, nodes sit 3 apart.
        nodeSpacingScaled = nodeSpacing * GameData.scaleFactor;
		Debug.Log("nodeSpacingScaled = " + nodeSpacingScaled + " nodeSpacing = " + nodeSpacing + " scaleFactor = " + GameData.scaleFactor);

        // The rope starts at this object, which stays nodes[0] and is the first lastNode.
        lastNode = transform.gameObject;
		nodes.Add (transform.gameObject);
	}

	void FixedUpdate()
	{
		if (GameStatus.instance.gameStage == 1 && ropeStage <= 1)
		{
			// execute only during gameStage 1, and rope isn't revealed
			if (Vector2.Distance (janitor.transform.position, lastNode.transform.position) > nodeSpacingScaled / 2)
			{
                Debug.Log("gameState = " + GameStatus.instance.gameStage + ": add node");
                CreateNode();
            }
			else
			{
				if (GameStatus.instance.isRestart) 
				{
					Debug.Log ("Restart Game");
					GameStatus.instance.gameStage = 3;	// have to start the thruster
				}
				else if (playButton.activeSelf == false)
				{
					Debug.Log("rope reached janitor");
					playButton.SetActive (true);
					GameStatus.instance.gameStage = 2; // setting the player to tap the screen again
				}
				// Ends stage 1 handling; this block won't run again while ropeStage stays 2.
				ropeStage = 2;
				// Set the last rope node directly to the janitor
				lastNode.GetComponent<DistanceJoint2D> ().connectedBody = janitor.GetComponent<Rigidbody2D> ();
			}
		}
		if (GameStatus.instance.gameStage == 5)
		{
			blastedScaledPosition = JanitorControl.instance.GetBlastedScaledPosition();
			if ( Vector3.Distance (blastedScaledPosition, janitor.transform.position) > 0.0001)
			{
		 		// Keep spawning the rope to stretch all the way to the focal point
				nodeDistance = Vector3.Distance (janitor.transform.position, lastNode.transform.position);
				Debug.Log ("enter gameStage = 5: #nodes = " + nodes.Count + " nodeDistance = " + nodeDistance  + " janitor = " + janitor.transform.position
					+ " lastNode = " + lastNode.transform.position);
				// Unlike stage 1, this loop fills the whole gap within one step, leaving at most
				// one spacing uncovered.
				while (Vector3.Distance (janitor.transform.position, lastNode.transform.position) > nodeSpacingScaled)
				{
					CreateNode ();
				}
			}

		}
		if (GameStatus.instance.gameStage == 6) {
            Debug.Log ("enter gameStage = 6");
				// start blasting rope
				ropeStage = 3;
				lastNode.GetComponent<DistanceJoint2D> ().connectedBody = janitor.GetComponent<Rigidbody2D> ();
		}
        if (GameStatus.instance.gameStage == 7 && !ropeBroke)
        {
            ropeBroke = true;

            // Float Range followed by truncation: with 20 nodes, the break index falls between 10
            // and 15.
            breakPoint = (int)Random.Range(nodes.Count * 0.5f, nodes.Count * 0.75f);

            for (int i = 0; i < breakPoint; i++)
            {
                // Each of the first breakPoint joints, reached through ropeScript, has its
                // connected body deactivated, which hides nodes 1 through breakPoint.
                ropeScript.nodes[i].GetComponent<DistanceJoint2D>().connectedBody.gameObject.SetActive(false);
            }

            // A break force of 0 lets the joint at the break index give way under any load.
            ropeScript.nodes[breakPoint].GetComponent<DistanceJoint2D>().breakForce = 0;
        }
    }

	void CreateNode()
	{
		// Places the node one spacing from lastNode toward the janitor: lastNode (0,0), janitor
		// (6,8) and spacing 2 give (1.2,1.6).
		Vector2 spawnPosition = janitor.transform.position - lastNode.transform.position;
		spawnPosition.Normalize ();
		spawnPosition *= nodeSpacingScaled;
		spawnPosition += (Vector2)lastNode.transform.position;

		GameObject node = Instantiate(nodePrefab, spawnPosition, Quaternion.identity);
		node.transform.SetParent(transform);

		// The old end is linked to the new node before lastNode moves on, so the chain stays
		// unbroken; the new end is tied to the janitor only in stage 1's final step or stage 6.
		lastNode.GetComponent<DistanceJoint2D> ().connectedBody = node.GetComponent<Rigidbody2D> ();
		lastNode = node;
		nodes.Add (lastNode);
	}

}
