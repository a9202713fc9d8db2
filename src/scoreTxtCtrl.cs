/*
 * Floating score text that rises speed units per second, grows as it ages, and destroys itself
 * after 0.5 seconds.
 */
using UnityEngine;

public class scoreTxtCtrl : MonoBehaviour
{
    float total = 0;
    //飘字飘动速度  
    public float speed = 650;
    float scaleSpeed = 3f;

    void Start()
    {
        //限制飘字在指定时间内销毁  
        Destroy(gameObject, 0.5f);
    }
    void Update()
    {
        total += Time.deltaTime;

        //飘字随着时间变大  
        transform.localScale = new Vector3(scaleSpeed * total, scaleSpeed * total, 0);
        transform.Translate(Vector3.up * Time.deltaTime * speed);

       
    }
}
