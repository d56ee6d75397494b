using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class SlowScroll : MonoBehaviour
{

    public float resetTime;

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
