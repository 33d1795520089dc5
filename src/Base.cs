/*
 * Keeps a list of enemies registered through AddInList and DeleteInList and finds the closest one
 * every frame. It turns both eyes toward that enemy and switches the player and base animators by
 * how close it is. The closest distance is kept across frames and is reset only when the nearest
 * enemy is removed. A scan therefore changes target only when some enemy is nearer than the stored
 * value.
 */
using System.Collections.Generic;
using UnityEngine;


public class Base : MonoBehaviour
{
    public List<Transform> enemys = new List<Transform>(); // враги
    public Transform[] eyes; // глаза
    public Animator face;
    public Transform baseTransform; // трансформ базы
    float distance = Mathf.Infinity; // дистанция до врагов
    public Transform nearEnemy; // ближайший враг
    public Animator playerAnim, baseAnim;
    void Start()
    {
        baseTransform = GetComponent<Transform>();
    }
    void Update()
    {
        Distance(); // Определяет дистанцию до ближайшего врага
        if (nearEnemy != null)
        {
            LookAt(nearEnemy);
        }
    }
    void Distance()
    {
        foreach (Transform _object in enemys)
        {
            if (distance > Vector3.Distance(baseTransform.position, _object.position))
            {
                distance = Vector3.Distance(baseTransform.position, _object.position);
                nearEnemy = _object;
                // Triggers fire only when a new closest value is found. Above 8 gives Happy, 3 up
                // to just under 5 gives Default, and under 3 gives Wonder. From 5 to 8 nothing
                // changes, so an enemy reaching 6 keeps the previous animation.
                if(distance > 8)
                {
                    playerAnim.SetTrigger("Happy");
                    baseAnim.SetTrigger("Happy");
                }
                else if(distance < 5 && distance >= 3)
                {
                    playerAnim.SetTrigger("Default");
                    baseAnim.SetTrigger("Default");
                }
                else if(distance < 3)
                {
                    playerAnim.SetTrigger("Wonder");
                    baseAnim.SetTrigger("Wonder");
                }
            }
        }
    }
    public void AddInList(Transform _object) // Добавляет врагов в список
    {
        enemys.Add(_object);
    }
    public void DeleteInList(Transform _object) // Удаляет врагов из списка
    {
        if(nearEnemy == _object)
        {
            // Resetting to infinity lets the next scan accept any remaining enemy as the new
            // nearest.
            distance = Mathf.Infinity;
        }
        enemys.Remove(_object);
    }
    public void LookAt(Transform _object) // Меняет положение глаз
    {
        // Setting right points each eye's local x axis from the eye toward the enemy. The eyes
        // array needs at least two entries.
        eyes[0].right = _object.position - eyes[0].position;
        eyes[1].right = _object.position - eyes[1].position;
    }
}
