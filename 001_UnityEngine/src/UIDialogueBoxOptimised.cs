/*
 * Lays out a nine-piece dialogue box around this object's local origin from four border sprites,
 * four corner sprites and a background sprite. UpdateDialogueBoxLayout derives each piece's scale,
 * rotation and position from m_DialogueBoxScale and the two offsets. Awake runs it once, and in
 * the editor Update runs it every frame after folding any scale set on this transform into
 * m_DialogueBoxScale. Nothing is laid out while any of the nine sprite references is unassigned.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIDialogueBoxOptimised : MonoBehaviour
{
    public UISprite m_LeftBorder;
    public UISprite m_RightBorder;
    public UISprite m_TopBorder;
    public UISprite m_BottomBorder;
    public UISprite m_TopLeftCorner;
    public UISprite m_TopRightCorner;
    public UISprite m_BottomRightCorner;
    public UISprite m_BottomLeftCorner;
    public UISprite m_BoxBackground;
    /// <summary>
    /// Full width and height of the box in local units; the borders sit at half these values from
    /// the centre.
    /// </summary>
    public Vector2 m_DialogueBoxScale = new Vector2(50, 50);
    public float m_CornerOffset = 10;
    public float m_BorderOffset = 10;

    void Awake()
    {
        UpdateDialogueBoxLayout();
    }

    // Update is called once per frame
    void Update()
    {
        if (!Application.isPlaying)
        {
            // Folds the transform's scale into the box size and then resets the scale, so dragging
            // the scale in the editor resizes the box without stretching the sprites: a (50, 50)
            // box scaled to (2, 1) becomes (100, 50), with the scale back at one.
            m_DialogueBoxScale.x *= this.transform.localScale.x;
            m_DialogueBoxScale.y *= this.transform.localScale.y;

            this.transform.localScale = Vector3.one;

            UpdateDialogueBoxLayout();
        }
    }

    private void UpdateDialogueBoxLayout()
    {
        if (m_LeftBorder == null || m_RightBorder == null || m_TopBorder == null ||
            m_BottomBorder == null || m_TopLeftCorner == null || m_TopRightCorner == null ||
            m_BottomRightCorner == null || m_BottomLeftCorner == null || m_BoxBackground == null)
        {
            return;
        }

        // Border thickness comes from the height of the bottom border's texture, or 0 when its
        // main texture is not a Texture2D.
        Texture2D _BottomBorderTexture = m_BottomBorder.mainTexture as Texture2D;
        float _BoxHeight = _BottomBorderTexture != null ? _BottomBorderTexture.height : 0;
        float _BoxWidth = _BottomBorderTexture != null ? _BottomBorderTexture.height : 0;

        // Border length is the box size less m_BorderOffset, so a 50-wide box with offset 10 gives
        // 40-long top and bottom borders. The left and right borders take the height as their x
        // scale because they are turned a quarter turn below.
        float _Height = m_DialogueBoxScale.y - m_BorderOffset;
        float _Width = m_DialogueBoxScale.x - m_BorderOffset;

        // Set the scale of the sides of the dialogue box
        m_LeftBorder.transform.localScale = new Vector3(_Height, _BoxHeight, 1);
        m_RightBorder.transform.localScale = new Vector3(_Height, _BoxHeight, 1);
        m_TopBorder.transform.localScale = new Vector3(_Width, _BoxWidth, 1);
        m_BottomBorder.transform.localScale = new Vector3(_Width, _BoxWidth, 1);

        // Set the rotation of the sides of the dialogue box
        m_LeftBorder.transform.eulerAngles = new Vector3(0, 0, 90);
        m_BottomBorder.transform.eulerAngles = new Vector3(0, 0, 180);
        m_RightBorder.transform.eulerAngles = new Vector3(0, 0, 270);


        // Set the positions of the sides of the dialogue box
        float _XPosition = m_DialogueBoxScale.x / 2;
        float _YPosition = m_DialogueBoxScale.y / 2;

        m_LeftBorder.transform.localPosition = new Vector3(-_XPosition, 0, 0);
        m_RightBorder.transform.localPosition = new Vector3(_XPosition, 0, 0);
        m_TopBorder.transform.localPosition = new Vector3(0, _YPosition, 0);
        m_BottomBorder.transform.localPosition = new Vector3(0, -_YPosition, 0);


        // Set the corners of the dialogue box
        float _CornerXOffset = (m_DialogueBoxScale.x / 2) + m_CornerOffset;
        float _CornerYOffset = (m_DialogueBoxScale.y / 2) + m_CornerOffset;

        m_TopLeftCorner.transform.localPosition = new Vector3(-_CornerXOffset, _CornerYOffset, 0);
        m_TopRightCorner.transform.localPosition = new Vector3(_CornerXOffset, _CornerYOffset, 0);
        m_BottomRightCorner.transform.localPosition = new Vector3(_CornerXOffset, -_CornerYOffset, 0);
        m_BottomLeftCorner.transform.localPosition = new Vector3(-_CornerXOffset, -_CornerYOffset, 0);

        // Set the rotation of the corners of the dialogue box
        m_BottomLeftCorner.transform.eulerAngles = new Vector3(0, 0, 90);
        m_BottomRightCorner.transform.eulerAngles = new Vector3(0, 0, 180);
        m_TopRightCorner.transform.eulerAngles = new Vector3(0, 0, 270);


        // Set the scale and position of the background mesh
        m_BoxBackground.transform.localScale = new Vector3(m_DialogueBoxScale.x, m_DialogueBoxScale.y, 1);
        m_BoxBackground.transform.localPosition = Vector3.zero;
    }
}
