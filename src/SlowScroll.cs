using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class SlowScroll : MonoBehaviour
{

    public float resetTime;
    //How far the background moves each frame
    [SerializeField]
    private Vector3 ScrollDir;
    //Where the background starts and is reset to
    private Vector3 StartPos;

    void Start()
    {
        StartPos = gameObject.transform.position;
        StartCoroutine(Reset());
    }

    void Update()
    {
        transform.position += ScrollDir;
    }

    IEnumerator Reset ()
    {
        while (gameObject.activeInHierarchy) {
            gameObject.transform.position = StartPos;
            Debug.Log("waiting for "+resetTime);
            yield return new WaitForSeconds(resetTime);
        }
        yield return null;
    }
}
