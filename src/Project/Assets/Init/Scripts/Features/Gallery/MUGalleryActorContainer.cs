/*
 * Registers gallery actors under a grid layout and switches the layout on when an actor is added.
 * Clear destroys every child GameObject of this container.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MUGalleryActorContainer : MonoBehaviour
{
    [SerializeField] GridLayoutGroup _autoLayout;
    List<MUGalleryActor2D> _actorList = new List<MUGalleryActor2D>();

    public void Add(MUGalleryActor2D actor)
    {
        if (!_autoLayout.enabled)
        {
            _autoLayout.enabled = true;
        }

        _actorList.Add(actor);
    }

    public void Clear()
    {
        foreach (Transform obj in gameObject.transform)
        {
            GameObject.Destroy(obj.gameObject);
        }
    }
}
