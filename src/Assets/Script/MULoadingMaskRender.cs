/*
 * Renders the mask camera on demand whenever Unity is about to draw this object for a camera.
 */
using UnityEngine;

public class MULoadingMaskRender : MonoBehaviour
{
                                                            // MARK: - Serialized Fields
    [SerializeField]
    private Camera _maskCamera = null;

                                                            // MARK: - Public method
    public void OnWillRenderObject()
    {
        _maskCamera.Render();
    }
}
