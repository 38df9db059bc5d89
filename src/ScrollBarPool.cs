/*
 * Enables only the scroll cells that fall inside a viewport band, keeping a window of indices from
 * currentUpCell to currentDownCell that slides each frame. SetupCellsVisibility must run first to
 * supply the cells, the viewport corners and the initial window. Update then tests the two window
 * edges against the viewport's vertical extent and moves each edge one step at a time.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollBarPool : CachedMonoBehaviour
{
    protected RectTransform viewportRectTransform;

    protected Vector3[] rectCorners = new Vector3[ 4 ];
    protected List<ScrollableCell> ratingCells = new List<ScrollableCell>();
    protected int currentUpCell;
    protected int currentDownCell;
    protected int cellsCounterStep;

    public void Update()
    {
        UpdateCellsVisibility();
    }

    public virtual void SetupCellsVisibility( List<ScrollableCell> cells, RectTransform viewport, int upCell, int downCell )
    {
        ratingCells                 = cells;
        viewportRectTransform       = viewport;
        currentUpCell               = upCell;
        currentDownCell             = downCell;
        cellsCounterStep            = downCell - upCell;
        // The viewport corners are read only here; corners 0 and 1 (bottom-left and top-left) give
        // the vertical range used by every bound test, so later viewport movement is not picked
        // up.
        viewportRectTransform.GetWorldCorners( rectCorners );
        UpdateCellsVisibilityRange( currentUpCell, currentDownCell );
    }

    protected void UpdateCellsVisibilityRange( int up, int down )
    {
        for( int i = 0; i < ratingCells.Count; i++ )
        {
            // The range is inclusive at both ends; e.g. up 2 and down 5 enable cells 2 to 5 and
            // disable all the others.
            ratingCells[ i ].EnableCell( (i >= up) && !(i > down) );
        }
    }

    protected void UpdateCellsVisibility()
    {
        if( ratingCells == null || ratingCells.Count == 0 || ratingCells[ 0 ] == null )
            return;

        currentUpCell = Mathf.Clamp( currentUpCell, 0, ratingCells.Count - 1 );
        currentDownCell = Mathf.Clamp( currentDownCell, 0, ratingCells.Count - 1 );

        // A collapsed or inverted window triggers a rescan for the first in-bound cell (the last
        // cell is not scanned). The window is rebuilt with its original width; if no cell is
        // found, the clamped indices are kept.
        if( (currentUpCell >= currentDownCell) )
        {
            for( int i = 0; i < ratingCells.Count - 1; i++ )
            {
                if( ratingCells[ i ].IsCellInBound( rectCorners[ 0 ].y, rectCorners[ 1 ].y ) )
                {
                    currentUpCell = i;
                    currentDownCell = Mathf.Min( currentUpCell + cellsCounterStep, ratingCells.Count - 1 );
                    break;
                }
            }

            UpdateCellsVisibilityRange( currentUpCell, currentDownCell );
        }

        SetupVisibility( ratingCells[ currentUpCell ], ref currentUpCell, true );
        SetupVisibility( ratingCells[ currentDownCell ], ref currentDownCell, false );
    }

    private void SetupVisibility( ScrollableCell mainCell, ref int counter, bool isUpCell )
    {
        int offset = isUpCell ? 1 : -1;
        // An edge cell outside the band is switched off and the index steps inward.
        if( !mainCell.IsCellInBound( rectCorners[ 0 ].y, rectCorners[ 1 ].y ) )
        {
            mainCell.EnableCell( false );
            counter += offset;
        }
        else
        {
            // An edge cell inside the band makes the index step outward and enables the cell at
            // counter + offset, which is the former edge; e.g. up index 3 becomes 2 and cell 3
            // stays on, so cell 2 is tested next frame. Indices may leave the valid range here,
            // and the next update clamps them.
            counter -= offset;
            GetNextCell( counter, offset ).EnableCell( true );
        }
    }

    private ScrollableCell GetNextCell( int counter, int offset )
    {
        int nextCounter = counter + offset;
        nextCounter = Mathf.Clamp( nextCounter, 0, ratingCells.Count - 1 );
        return ratingCells[ nextCounter ];
    }
}
