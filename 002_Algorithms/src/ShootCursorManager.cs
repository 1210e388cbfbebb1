/*
 * Moves an aiming cursor around a tower for one player's screen. Initialize creates the cursor and
 * limits the cursor camera to that player's viewport and layer. Each SetPosition call then nudges
 * the cursor from stick input and keeps it between 3 and 12 units from the tower. It leaves the
 * aim angle and a 0 to 1 power in public fields for other code to read.
 */
using UnityEngine;

public class ShootCursorManager : MonoBehaviour
{
    public GameObject m_CursorPrefab;
    public GameObject m_MyCursor;
    public Camera m_CursorCamera;
    const float MAX_DISTANCE = 12.0f;
    const float MIN_DISTANCE = 3.0f;
    bool m_CurrentlyActive = false;
    public float m_CurrentPower;
    public float m_CurrentAngle;
    public void Initialize(int a_PlayerScreenID, Rect a_ScreenPosition, Color a_Color)
    {
        // A re-attach (each hotseat turn) replaces the cursor, so the old one is removed.
        if (m_MyCursor != null)
            Destroy(m_MyCursor);
        m_MyCursor = Instantiate(m_CursorPrefab);
        m_CursorCamera.rect = a_ScreenPosition;

        // Screen ids 0 to 3 map to player layers 1 to 4; any other id leaves the culling mask and
        // cursor layer unchanged.
        switch (a_PlayerScreenID)
        {
            case 0:
                m_CursorCamera.cullingMask = 1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_1");
                m_MyCursor.layer = LayerMask.NameToLayer("SIEGECOM_PLAYER_1");
                break;
            case 1:
                m_CursorCamera.cullingMask = 1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_2");
                m_MyCursor.layer = LayerMask.NameToLayer("SIEGECOM_PLAYER_2");
                break;
            case 2:
                m_CursorCamera.cullingMask = 1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_3");
                m_MyCursor.layer = LayerMask.NameToLayer("SIEGECOM_PLAYER_3");
                break;
            case 3:
                m_CursorCamera.cullingMask = 1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_4");
                m_MyCursor.layer = LayerMask.NameToLayer("SIEGECOM_PLAYER_4");
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Hides the cursor instead of destroying it; the cleared flag makes the next SetPosition
    /// reactivate it.
    /// </summary>
    public void HideCursor()
    {
        if (m_MyCursor != null)
        {
            m_MyCursor.gameObject.SetActive(false);
            m_CurrentlyActive = false;
        }
    }
    public void SetPosition(float a_XMod, float a_ZMod, Vector3 a_TowerPosition)
    {
        // The first call after a hide places the cursor on the tower before it is moved.
        if (!m_CurrentlyActive)
        {
            m_MyCursor.SetActive(true);
            m_MyCursor.transform.position = a_TowerPosition;
            m_CurrentlyActive = true;
        }
        //***************************
        //All of this is to calculate the rotation of the cursor around the tower
        //***************************
        float CamY = m_CursorCamera.transform.eulerAngles.y;

        //Get angle of rotation
        float angle = (Mathf.Atan2(a_XMod, a_ZMod) * (180.0f / Mathf.PI)) - (360.0f - CamY);

        // Adding 360 and passing the result through Quaternion.Euler bring the angle into 0 to
        // 360. With the camera yaw at 0 and input (0, 1), atan2 gives 0, minus 360 is -360, and
        // the result ends as 0.
        if (angle < 0)
            angle += 360.0f;

        angle = Quaternion.Euler(0.0f, angle, 0.0f).eulerAngles.y;
        float hyp = Mathf.Sin((angle) * (Mathf.PI / 180));
        float base_ = Mathf.Cos((angle) * (Mathf.PI / 180));

        // The cursor steps 0.45 units per call against the sine and cosine of that angle, so the
        // example above moves it 0.45 along negative z; its height is pinned to the tower.
        m_MyCursor.transform.position = new Vector3(m_MyCursor.transform.position.x - (hyp * 0.45f), a_TowerPosition.y, m_MyCursor.transform.position.z - (base_ * 0.45f));

        //***************************
        //Now we have to stop the cursor from going outside of the bounds;
        //***************************

        //Get the directional of the cursor to the center of the tower. This is the angle that we need to move the cursor if it passes the bounds
        float distance = (m_MyCursor.transform.position - a_TowerPosition).magnitude;

        // Bearing from the cursor toward the tower, also stored as 0 to 360 in m_CurrentAngle.
        float dirAngle = Mathf.Rad2Deg * Mathf.Atan2((a_TowerPosition.x - m_MyCursor.transform.position.x), (a_TowerPosition.z - m_MyCursor.transform.position.z));
        m_CurrentAngle = dirAngle;
        if (m_CurrentAngle < 0)
            m_CurrentAngle += 360.0f;
        m_CurrentAngle = Quaternion.Euler(0.0f, m_CurrentAngle, 0.0f).eulerAngles.y;
        float hypdir = Mathf.Sin(dirAngle * (Mathf.PI / 180));
        float basedir = Mathf.Cos(dirAngle * (Mathf.PI / 180));
        // Beyond 12 units the cursor is pulled back along that bearing by the excess; inside 3
        // units it is pushed away by the shortfall.
        if (distance > MAX_DISTANCE)
        {
            m_MyCursor.transform.position = new Vector3(m_MyCursor.transform.position.x + (hypdir * (distance - MAX_DISTANCE)), m_MyCursor.transform.position.y, m_MyCursor.transform.position.z + (basedir * (distance - MAX_DISTANCE)));
        }
        else if (distance < MIN_DISTANCE)
        {
            m_MyCursor.transform.position = new Vector3(m_MyCursor.transform.position.x - (hypdir * (MIN_DISTANCE - distance)), m_MyCursor.transform.position.y, m_MyCursor.transform.position.z - (basedir * (MIN_DISTANCE - distance)));
        }

        // Power uses the distance measured before that correction, mapped from 3..12 onto 0..1, so
        // 7.5 units gives 0.5.
        m_CurrentPower = Mathf.Clamp((distance - MIN_DISTANCE) / (MAX_DISTANCE - MIN_DISTANCE), 0, 1);


    }
}
