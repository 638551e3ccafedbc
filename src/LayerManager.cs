/*
 * Holds the layer masks set in the Inspector and exposes them read-only. GameManager fetches it
 * from its own object, and Ball, Bullet and GameManager read the masks through
 * GameManager.Instance.LayerManager. Each value is a mask that can cover several layers; collision
 * code tests it against 1 << layer.
 */
using UnityEngine;

public class LayerManager : MonoBehaviour
{
    [SerializeField] private LayerMask ballLayer;
    [SerializeField] private LayerMask playerLayer;
    [SerializeField] private LayerMask enemylayer;
    [SerializeField] private LayerMask groundLayer;
    /// <summary>
    /// Raycast target for the mouse pointer; right-click moves cast against GroundLayer instead.
    /// </summary>
    [SerializeField] private LayerMask grid;
    [SerializeField] private LayerMask wallLayer;
    [SerializeField] private LayerMask backWallLayer;
    [SerializeField] private LayerMask bulletLayer;
    public LayerMask BallLayer
    {
        get => ballLayer;
    }
    public LayerMask PlayerLayer
    {
        get => playerLayer;
    }
    public LayerMask Enemylayer 
    {
        get => enemylayer;
    }
    public LayerMask GroundLayer 
    {
        get => groundLayer;
    }
    public LayerMask Grid 
    {
        get => grid;
    }

    public LayerMask WallLayer 
    {
        get => wallLayer;
    }
    public LayerMask BackWallLayer 
    {
        get => backWallLayer;
    }
    public LayerMask BulletLayer 
    {
        get => bulletLayer;
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
