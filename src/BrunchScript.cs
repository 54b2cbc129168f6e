using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class BrunchScript : MonoBehaviour {

	public BrunchScript() 
	{
	}

    public void StartHalo()
    {
        StartCoroutine(haloCountdown());
    }

    /// <summary>
    /// Обратный отсчет для мигания точки на земле. Нужно для того, чтобы
    /// палочка которая сбрасывается роняется в таком месте, что игркоку нужно увидеть
    /// маршрут, который показан в такой точке :)
    /// </summary>
    IEnumerator haloCountdown()
    {
        // Needs a child named "halo" with a Light and a Renderer on the stick itself.
        var light = gameObject.transform.Find("halo").gameObject.GetComponent<Light>();

        light.color = gameObject.transform.GetComponent<Renderer>().material.color;


        light.enabled = true;

        // Raises intensity by 0.1 per fixed update until past 1.7, about 18 steps, then lowers it
        // to zero or just below.
        while (light.intensity <= 1.7)
        {
            yield return new WaitForFixedUpdate();
            light.intensity += 0.1f;                
        }
        while (light.intensity > 0)
        {
            yield return new WaitForFixedUpdate();
            light.intensity -= 0.1f;                
        }
        light.enabled = false;
    }

    /// <summary>
    /// Удаление палочки через определенное количество секунд
    /// </summary>
    public void StartDestroying(int time)
    {
        StartCoroutine(destroyCountdown(time));
    }

    /// <summary>
    /// Обратный отсчет, который выполняется через определенный промежуток времени
    /// </summary>
    IEnumerator destroyCountdown(int time)
    {
        while (time > 0)
        {
            // выполнение сопрограммы на паузу в 1 секунд
            yield return new WaitForSeconds(1);
            time--;
        }
        Destroy(gameObject);
        // BrunchCount drops only after the stick is actually destroyed, so the count includes
        // sticks still fading out at an anthill.
        ControllerScript.BrunchCount--;
    }
}
