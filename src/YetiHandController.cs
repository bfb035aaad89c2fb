/*
 * Slides a hand sprite in local space using a TweenPosition. PlayAnimation moves it from a
 * computed start point to the target, and SlideOut later moves it from where it stands back along
 * its own rotation. GetSlideOutPosition supplies both points by stepping one sprite-texture width
 * away from a position along an angle. PointAt is the usual entry: it shows the object and uses a
 * fixed (1, 2) translation. TrackObject separately makes Update copy another object's local
 * position plus an offset every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Description - Animates a hand sprite that slides in to point at a target and slides back out again
/// </summary>
public class YetiHandController : MonoBehaviour
{
   //===========================================================================   
   //Interface assignables
   //---------------------------------------------------------------------------
   [SerializeField]
   private UI2DSprite m_Sprite = null;

   [SerializeField]
   private Sprite m_LeftHandSpritePrefab = null;

   [SerializeField]
   private Sprite m_RightHandSpritePrefab = null;

   [SerializeField]
   private TweenPosition m_TweenPosition = null;

   //---------------------------------------------------------------------------
   [SerializeField]
   private float m_SlideOutDelay = 0.0f;
   /// <summary>
   /// Seconds SlideOutCoroutine waits before it starts the tween.
   /// </summary>
   public float SlideOutDelay { get { return m_SlideOutDelay; } }

   //===========================================================================
   private Vector3 m_fv3StartPoint = Vector3.zero;
   private Vector3 m_fv3EndPoint = Vector3.zero;
   private GameObject m_ObjectToTrack = null;

   /// <summary>
   /// Added to the tracked object's position each frame while tracking.
   /// </summary>
   private Vector3 m_fv3TrackOffset = Vector3.zero; 
   private static Vector3 zeroVector = Vector3.zero;
   //===========================================================================
   private void Awake()
   {
        m_fv3StartPoint = m_fv3EndPoint = Vector3.zero;
   }

   //---------------------------------------------------------------------------
   private void Start()
   {

   }

   //---------------------------------------------------------------------------
   private void Update()
   {
        if (m_ObjectToTrack != null)
        {
            // Copies local coordinates exactly as they are, with no conversion between parents,
            // and keeps the hand's own z.
            Vector3 fv3Position = m_ObjectToTrack.gameObject.transform.localPosition;
            fv3Position.z = gameObject.transform.localPosition.z;
            fv3Position = fv3Position + m_fv3TrackOffset;
            gameObject.transform.localPosition = fv3Position;
        }
    }

   //---------------------------------------------------------------------------
   public void SetPosition(Vector3 fv3Position)
   {
   }

   //---------------------------------------------------------------------------
    private void SetStartPoint(Vector3 fv3StartPoint)
    {
        // The tween moves the local position, so the hand keeps its own local depth.
        fv3StartPoint.z = gameObject.transform.localPosition.z;
        m_fv3StartPoint = fv3StartPoint;
        m_TweenPosition.from = fv3StartPoint;
    }

   //---------------------------------------------------------------------------
    private void SetEndPoint(Vector3 fv3EndPoint)
    {
        fv3EndPoint.z = gameObject.transform.localPosition.z;
        m_fv3EndPoint = fv3EndPoint;
        m_TweenPosition.to = fv3EndPoint;
    }

   //---------------------------------------------------------------------------
   private void SetRotation(Quaternion rotation)
   {
      gameObject.transform.rotation = rotation;
   }
   
   //---------------------------------------------------------------------------
   private void FlipHorizontal(bool bFlip)
   {
      // Swaps the sprite image rather than mirroring the transform: true picks the right-hand
      // sprite.
      m_Sprite.sprite2D = bFlip ? m_RightHandSpritePrefab : m_LeftHandSpritePrefab;
   }

   //---------------------------------------------------------------------------
   public void PlayAnimation(Vector3 fv3TargetPoint, Vector2 fv2Translation, float fSpeed)
   {
      Vector3 fv3StartPoint;
      Vector3 fv3EndPoint;

      // Only the direction of the translation matters, because Atan2 ignores its length.
      float fx = fv2Translation.x;
      float fy = fv2Translation.y;

      fv3EndPoint = fv3TargetPoint;
      // A target left of the parent's origin mirrors the direction. With (1, 2), Atan2 gives about
      // 63.4 degrees, and with x negated it gives about 116.6.
      if (fv3EndPoint.x < 0.0f)
      {
         fx = -fx;
      }

      //-------------------
      float fAngle = Mathf.Atan2(fy, fx);
      // Atan2 returns radians in (-pi, pi], which this converts to degrees for Euler and
      // GetSlideOutPosition.
      fAngle = fAngle * Mathf.Rad2Deg;
      Quaternion quat = Quaternion.Euler(new Vector3(0.0f, 0.0f, fAngle));
      //---------------
      fv3StartPoint = GetSlideOutPosition(fv3EndPoint, fAngle);

      //------------------
      SetStartPoint(fv3StartPoint);
      SetEndPoint(fv3EndPoint);
      SetRotation(quat);
      // A start point right of the target picks the right-hand sprite. At 116.6 degrees, for
      // example, the start is the target plus about (0.894w, -0.447w).
      if(fv3StartPoint.x > fv3EndPoint.x)
      {
            FlipHorizontal(true);
      }
      else
      {
            FlipHorizontal(false);
      }

      //-------------------
      m_TweenPosition.gameObject.SetActive(true);
      // Reset is needed here, as in SlideOutCoroutine, because an earlier slide may have ended the
      // tween at its 'to' point.
      m_TweenPosition.ResetToBeginning();
      // Resetting before each play matters because an earlier slide may have left the tween at its
      // end point.
      m_TweenPosition.PlayForward(); 
   }

   //---------------------------------------------------------------------------
   public void StopAnimation()
   {
   }

   //---------------------------------------------------------------------------
   public void PauseAnimation()
   {
      
   }

   //===========================================================================
   public void Hide()
   {
        Show(false);
   }

   //---------------------------------------------------------------------------
   public void Show()
   {
        Show(true);
   }

   //---------------------------------------------------------------------------
   private void Show(bool bShow)
   {
         // Deactivating the object also stops Update tracking and any running SlideOutCoroutine.
         gameObject.SetActive(bShow);
   }

   //===========================================================================
   public void PointAt(Vector3 fv3Position)
   {
        Vector3 fv3TargetPoint;
        float fx;
        float fy;

        float fSpeed = 1.0f;
    
         fv3TargetPoint = fv3Position;
         // Fixed direction of about 63.4 degrees, mirrored by PlayAnimation for targets with
         // negative x.
         fx = 1.0f;
         fy = 2.0f;
 
         Vector2 fv2Translation = new Vector2(fx, fy);
         Show(true);
         PlayAnimation(fv3TargetPoint, fv2Translation, fSpeed);
   }

   //---------------------------------------------------------------------------
   public void PointAt(GameObject go)
   {
      // Uses the object's local position, so the target is read in that object's parent space.
      PointAt(go.transform.localPosition);
   }

   //===========================================================================
   public void TrackObject(GameObject go, Vector3 fv3Offset)
   {
        m_ObjectToTrack = go;
        m_fv3TrackOffset = fv3Offset;
   }

   //---------------------------------------------------------------------------
   public void StopTrackingObject()
   {
      m_ObjectToTrack = null;
        m_fv3TrackOffset = Vector3.zero;
   }

   //===========================================================================
   public void RemoveAnimationCallbacks()
   {
        // Clears every onFinished callback from the tween so none of them fires on the next slide.
        List<EventDelegate> eventDelegates = m_TweenPosition.onFinished;
        // Walks backwards, since RemoveOnFinished shrinks this same list.
        for (int i = eventDelegates.Count - 1; i >= 0; --i)
        {
            m_TweenPosition.RemoveOnFinished(eventDelegates[i]);
        }
    }

   //===========================================================================
   public void SlideOut()
   {
      // Started by name, so StopCoroutine with the same string can cancel it while it waits.
      StartCoroutine("SlideOutCoroutine");
   }

   //---------------------------------------------------------------------------
   IEnumerator SlideOutCoroutine()
   {
      yield return new WaitForSeconds(m_SlideOutDelay);

      SetStartPoint(transform.localPosition);
      // After PointAt, z is about 63.4 or 116.6 degrees, so from the target this end point matches
      // PlayAnimation's start point, and the hand slides back the way it came.
      SetEndPoint(GetSlideOutPosition(transform.localPosition, transform.localEulerAngles.z));
      m_TweenPosition.gameObject.SetActive(true);
      m_TweenPosition.ResetToBeginning();
      m_TweenPosition.PlayForward();
      yield break;
   }

   //- Calculate the point at which the yeti should start off at given the point in which
   //- the yeti will end at and the angle
   private Vector3 GetSlideOutPosition(Vector3 fv3Position, float fRotation)
   {
      bool bRotationIsGreaterThanNinety = false;

      // Only angles above 90 are folded: 116.6 becomes 63.4, and the x sign is restored below.
      // Negative angles pass through unchanged.
      if (fRotation > 90.0f)
      {
         bRotationIsGreaterThanNinety = true;
         fRotation = 180.0f - fRotation;
      }

      // fRotation is in degrees and Mathf.Sin takes radians; the distance is always the texture
      // width.
      float fx = Mathf.Sin(fRotation * Mathf.Deg2Rad) * m_Sprite.mainTexture.width;
      float fy = Mathf.Cos(fRotation * Mathf.Deg2Rad) * m_Sprite.mainTexture.width;
      if(bRotationIsGreaterThanNinety == true)
      {
         fx = -fx;
      }
      Vector3 fv3SubtractVec = new Vector3(-fx, -fy, 0.0f);
      // The offset is subtracted, so the returned point lies one texture width behind the position
      // along the angle.
      return fv3Position + fv3SubtractVec;
   }
}
