/*
 * Spawns clickable UI buttons for preview scenes in one of two ways. CreateRandomButton picks
 * distinct cells from a grid that splits randomRange's world rectangle, and places each button at
 * random whole-unit coordinates inside its cell. CreateRandomButtonInPositionList parents each
 * button to a distinct random transform from positionList. Each click removes and destroys that
 * button, and OnButtonClickDone fires when the last tracked one goes. Start must build the grid
 * before CreateRandomButton runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// use for skill descriptions " Touch X enemies to kill them " , this situation will create multiple kinds of animation and position in the same time.
/// </summary>
public class RandomButtonController : MonoBehaviour
{
    /// <summary>
    /// The world corners of this rect bound the grid. If it is unassigned, both corners stay at
    /// zero.
    /// </summary>
    public RectTransform randomRange;
    public GameObject buttonPrefab;
    public int widthCount;
    public int heightCount;
    public float space;
    /// <summary>
    /// Rebuilt in Start from randomRange, so any values set in the inspector are replaced.
    /// </summary>
    public List<RandomRangeItem> rangeList;
    public List<Transform> positionList;

    /// <summary>
    /// Invoked once the last tracked button has been clicked.
    /// </summary>
    internal Action OnButtonClickDone;

    [Serializable]
    public class RandomRangeItem
    {
        public Vector2 leftBottomCorner;
        public Vector2 rightTopCorner;
    }

    private Vector2 leftBottomCorner;
    private Vector2 rightTopCorner;
    private List<UnityEngine.UI.Button> buttonList;

    private void Start()
    {
        GetLeftTopRightBottomCorner();
        InitRangeList( out rangeList );
    }

    private void InitRangeList( out List<RandomRangeItem> rangeItemList )
    {
        rangeItemList = new List<RandomRangeItem>();
        // Cell size, for example a range 400 wide with widthCount 4 gives cells 100 wide.
        float rangeWidth = (rightTopCorner.x - leftBottomCorner.x ) / widthCount;
        float rangeHeight = (rightTopCorner.y - leftBottomCorner.y) / heightCount;
        // Cells are added column by column, so a cell's list index is x * heightCount + y.
        for(int x = 0 ; x < widthCount ; x++)
        {
            for( int y = 0 ; y < heightCount ; y++)
            {
                float xMin = leftBottomCorner.x + rangeWidth * x;
                float yMin = leftBottomCorner.y + rangeHeight * y;
                Vector2 lbCorner = new Vector2( xMin , yMin );
                Vector2 rtCorner = new Vector2( xMin + rangeWidth , yMin + rangeHeight );
                RandomRangeItem rangeItem = new RandomRangeItem()
                {
                    leftBottomCorner = lbCorner,
                    rightTopCorner = rtCorner
                };
                rangeItemList.Add( rangeItem );
            }
        }
    }

    private void GetLeftTopRightBottomCorner()
    {
        if( randomRange == null )
        {
            return;
        }

        Vector3[] corner = new Vector3[4];
        randomRange.GetWorldCorners(corner);
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so indices 0 and 2
        // are opposite corners.
        leftBottomCorner = corner[0];
        rightTopCorner = corner[2];
    }

    private void InitButtonPosition( Transform instance , RandomRangeItem item )
    {
        instance.transform.parent = transform;
        // The int overload truncates both corners and excludes the upper bound. A cell from 10.7
        // to 20.3 therefore yields 10 to 19.
        var x = UnityEngine.Random.Range( (int)item.leftBottomCorner.x , (int)item.rightTopCorner.x );
        var y = UnityEngine.Random.Range( (int)item.leftBottomCorner.y , (int)item.rightTopCorner.y );
        var position = new Vector3( x , y , 0 );
        instance.transform.position = position;
        instance.transform.localRotation = Quaternion.identity;
        instance.transform.localScale = Vector3.one;
    }

    private void OnButtonClick(UnityEngine.UI.Button button)
    {
        // The Contains check means a repeated click on an already removed button does nothing.
        if( buttonList.Contains( button ) )
        {
            buttonList.Remove(button);
            // The callback runs before the last button's object is destroyed.
            if( buttonList.Count <= 0 && OnButtonClickDone != null )
            {
                OnButtonClickDone();
            }

            Destroy( button.gameObject );
        }
    }

    /// <summary>
    /// Editor helper that rebuilds the grid on demand.
    /// </summary>
    [ContextMenu("Test")]
    private void Test()
    {
        GetLeftTopRightBottomCorner();
        InitRangeList(out rangeList);
    }

    /// <summary>
    /// Editor helper that spawns four buttons in random cells.
    /// </summary>
    [ContextMenu("CreateButton")]
    private void Test2()
    {
        CreateRandomButton(4);
    }

    public void DestroyAllButton()
    {
        foreach ( var button in buttonList )
        {
            // Skips buttons Unity has already destroyed before the list is cleared.
            if ( button )
            {
                Destroy(button.gameObject);
            }
        }
        buttonList.Clear();
    }

    public void CreateRandomButtonInPositionList( int number )
    {
        // Each chosen point is removed from this copy, so every button lands on a different anchor
        // and positionList stays intact.
        List<Transform> positionCopy = new List<Transform>(positionList);

        // Earlier buttons stop being tracked but are not destroyed, so they no longer count toward
        // OnButtonClickDone.
        if ( buttonList != null )
        {
            buttonList.Clear();
        }
        else
        {
            buttonList = new List<UnityEngine.UI.Button>();
        }
        
        while( number > 0 )
        {
            GameObject instance = Instantiate(buttonPrefab);
            var randomIndex = UnityEngine.Random.Range(0, positionCopy.Count);
            var targetPoint = positionCopy[randomIndex];
            positionCopy.RemoveAt( randomIndex );

            // Parenting without keeping world position, then zeroing the local transform, puts the
            // button exactly on the anchor.
            instance.transform.SetParent( targetPoint , false );
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;
            instance.transform.localScale = Vector3.one;

            UnityEngine.UI.Button instanceButton = instance.GetComponent<UnityEngine.UI.Button>();
            buttonList.Add(instanceButton);
            // The lambda captures this iteration's button, so each click reports its own button.
            instanceButton.onClick.AddListener( () => 
            {
                OnButtonClick( instanceButton );
            } );

            number--;
        }
    }

    public void CreateRandomButton( int number )
    {
        // Picking from this copy gives each button a different grid cell.
        List<RandomRangeItem> rangeCopy = new List<RandomRangeItem>(rangeList);
        if( buttonList != null )
        {
            buttonList.Clear();
        }
        else
        {
            buttonList = new List<UnityEngine.UI.Button>();
        }

        while ( number > 0 )
        {
            GameObject instance = Instantiate(buttonPrefab);
            var randomIndex = UnityEngine.Random.Range(0, rangeCopy.Count);
            var item = rangeCopy[randomIndex];
            rangeCopy.RemoveAt(randomIndex);

            InitButtonPosition( instance.transform , item );

            UnityEngine.UI.Button instanceButton = instance.GetComponent<UnityEngine.UI.Button>();
            buttonList.Add(instanceButton);
            instanceButton.onClick.AddListener( () =>
            {
                OnButtonClick( instanceButton );
            } );

            number --;
        }
    }
}
