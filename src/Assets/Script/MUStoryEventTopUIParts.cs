/*
 * Places, sizes and shows or hides one UI element for the current event type. Donation and
 * marathon events each have their own serialized position, size and visibility flag.
 * UpdatePosition and UpdateSize read the set that matches the type and apply it to the object's
 * RectTransform, and other types leave the element unchanged. Show and Hide toggle the object
 * directly, but a later UpdateSize call resets visibility from the stored flag.
 */
using UnityEngine;

public class MUStoryEventTopUIParts : MonoBehaviour
{
    /// <summary>
    /// Position, size and visibility used for MARATHON; the donation fields below mirror these for
    /// DONATION.
    /// </summary>
    [SerializeField]
    Vector2 _marathonvec;
    [SerializeField]
    Vector2 _marathonsize;
    [SerializeField]
    bool _marathonactive;

    [SerializeField]
    Vector2 _donationvec;
    [SerializeField]
    Vector2 _donationsize;
    [SerializeField]
    bool _donationactive;

    GameObject myobj
    {
        get
        {
            return this.gameObject;
        }
    }

    /// <summary>
    /// Looked up with GetComponent on every access rather than cached.
    /// </summary>
    public RectTransform myRtransform
    {
        get
        {
            return myobj.GetComponent<RectTransform>();
        }
    }
    
    public Vector2 marathonvec
    {
        get
        {
            return _marathonvec;
        }
        set
        {
            _marathonvec = value;
        }
    }

    public Vector2 marathonsize
    {
        get
        {
            return _marathonsize;
        }
        set
        {
            _marathonsize = value;
        }
    }

    public bool marathonactive
    {
        get
        {
            return _marathonactive;
        }
        set
        {
            _marathonactive = value;
        }
    }

    public Vector2 donationvec
    {
        get
        {
            return _donationvec;
        }
        set
        {
            _donationvec = value;
        }
    }

    public Vector2 donationsize
    {
        get
        {
            return _donationsize;
        }
        set
        {
            _donationsize = value;
        }
    }

    public bool donationactive
    {
        get
        {
            return _donationactive;
        }
        set
        {
            _donationactive = value;
        }
    }

    public void Show()
    {
        myobj.SetActive(true);
    }

    public void Hide()
    {
        myobj.SetActive(false);
    }

    public void UpdatePosition(MUSelectPerformanceJWData.EventType type)
    {
        switch (type)
        {
            case MUSelectPerformanceJWData.EventType.DONATION:
                // The Vector2 converts to a Vector3 with z set to 0, so any existing depth offset
                // is cleared.
                myRtransform.localPosition = donationvec;
                break;
            case MUSelectPerformanceJWData.EventType.MARATHON:
                myRtransform.localPosition = marathonvec;
                break;
            default:
                // Any other event type keeps the current position.
                break;
        }
    }

    public void UpdateSize(MUSelectPerformanceJWData.EventType type)
    {
        switch (type)
        {
            case MUSelectPerformanceJWData.EventType.DONATION:
                myRtransform.SetWidth(donationsize.x); myRtransform.SetHeight(donationsize.y);
                // Also sets the active state from donationactive, so resizing can hide an element
                // that Show made visible.
                this.gameObject.SetActive(donationactive);
                break;
            case MUSelectPerformanceJWData.EventType.MARATHON:
                myRtransform.SetWidth(marathonsize.x); myRtransform.SetHeight(marathonsize.y);
                this.gameObject.SetActive(marathonactive);
                break;
            default:
                break;
        }
    }
    
}
