/*
 * Checks the board geometry the game's jobs rest on. It covers mapping cell indices to positions
 * on the hexagonal board and back, the neighbours of a cell, how BubbleGrid tracks its highest row
 * and count, and how level text files become string grids. Each test builds its own objects apart
 * from the shared rectangle, and one level test writes the file it reads.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The board geometry, the grid and the level files the jobs rest on.</summary>
public class GridTests
{
    static readonly LBRect rect = new LBRect(-243, -471, 486, 1200);

    [Fact]
    public void CellPositionsAndTheirInverseOnEvenAndOddRows()
    {
        // The asserts pin the layout. With a cell radius of 27, column 3 of even row 2 sits at
        // -243 + 27 * (2 * 3 + 1) = -54. Odd rows shift right by one radius, rows step down by
        // sqrt(3) * 27 ≈ 46.77, and row 0 is centred 27 below the top.
        Vector3 even = Misc.IndexToPosition(rect, new Index(2, 3), -1);
        Vector3 odd = Misc.IndexToPosition(rect, new Index(3, 3), -1);
        Assert.Equal(-243 + 27 * 7, even.x, 3);
        Assert.Equal(27, odd.x - even.x, 3);
        Assert.Equal(Mathf.Sqrt(3) * 27, even.y - odd.y, 3);
        Assert.Equal(rect.top - 27 - 2 * Mathf.Sqrt(3) * 27, even.y, 3);
        foreach (Index cell in new[] { new Index(0, 0), new Index(3, 7), new Index(10, 8), new Index(19, 4) })
        {
            // The (10, -8) nudge keeps the point inside the cell but off its centre, so the
            // inverse must round to the right cell rather than only match exact centres.
            Index back = Misc.PositionToIndex(rect, Misc.IndexToPosition(rect, cell, 0) + new Vector3(10, -8, 0));
            Assert.Equal((cell.row, cell.col), (back.row, back.col));
        }
        // A point as far down as row 23 comes back as GameConfig.rows, not 23.
        Index below = Misc.PositionToIndex(rect, Misc.IndexToPosition(rect, new Index(23, 4), 0));
        Assert.Equal(GameConfig.rows, below.row);
        // x = 240 lies right of the last odd-row centre, which is at -243 + 27 * 15 + 27 = 189.
        // The expected column 7 is the last of the eight cells odd rows hold.
        Index pastRightEdge = Misc.PositionToIndex(rect, new Vector3(240, odd.y, 0));
        Assert.Equal((3, 7), (pastRightEdge.row, pastRightEdge.col));
    }

    [Fact]
    public void NeighboursFollowTheRowShiftAndGridDropsThoseOutside()
    {
        BubbleGrid grid = new GameObject("grid").AddComponent<BubbleGrid>();
        // Fills rows 0 to 2 with nine cells on even rows and eight on odd rows (9 - row % 2).
        for (int row = 0; row < 3; row++)
            for (int col = 0; col < 9 - row % 2; col++)
                grid.Set(row, col, new GameObject("b").AddComponent<Bubble>());
        // On odd row 1 the neighbours above and below lean right, so column 7 touches column 8 of
        // rows 0 and 2. Cell (1, 8) is never filled, so five of its neighbours hold bubbles.
        Index[] oddEdge = Misc.GetNeighbours(new Index(1, 7));
        Assert.Contains(oddEdge, i => i.row == 0 && i.col == 8);
        Assert.Contains(oddEdge, i => i.row == 2 && i.col == 8);
        Assert.Equal(5, oddEdge.Count(i => grid.Get(i) != null));
        Index[] corner = Misc.GetNeighbours(new Index(0, 0));
        // The top-left corner keeps only (0, 1) and (1, 0). Its other neighbours fall outside the
        // board, and Get returns null for them, as the next assertion checks for row -1.
        Assert.Equal(2, corner.Count(i => grid.Get(i) != null));
        Assert.Null(grid.Get(new Index(-1, 0)));
    }

    [Fact]
    public void MaxRowAndCountFollowShiftsPastTheLastRow()
    {
        BubbleGrid grid = new GameObject("grid").AddComponent<BubbleGrid>();
        Assert.Equal(-1, grid.MaxRow);
        grid.Set(18, 2, new GameObject("b").AddComponent<Bubble>());
        grid.Set(19, 3, new GameObject("b").AddComponent<Bubble>());
        // Copies each row two rows down, walking from the bottom row up so no row is overwritten
        // before it is read. Copying the empty rows 17 and 16 over rows 19 and 18 clears the old
        // cells, which is why Count stays 2.
        for (int row = grid.MaxRow; row >= 0; --row)
            for (int col = 0; col < GameConfig.cols; ++col)
                grid.Set(row + 2, col, grid.Get(row, col));
        Assert.Equal(21, grid.MaxRow);
        Assert.Equal(2, grid.Count);
        Assert.NotNull(grid.Get(20, 2));
        // Removing the bubble on the highest row lowers MaxRow to the next occupied row, 20.
        grid.Remove(new Index(21, 3));
        Assert.Equal(20, grid.MaxRow);
        Assert.Equal(1, grid.Count);
    }

    [Fact]
    public void LevelFilesAreReadIntoGridsAndAShortLastLevelIsDropped()
    {
        Levels stomped = new GameObject("levels").AddComponent<Levels>();
        // Of indices 0 to 30 only 30 return a level, so GetLevel gives null one past the last.
        Assert.Equal(30, Enumerable.Range(0, 31).Count(i => stomped.GetLevel(i, "leveldata") != null));
        LevelData first = stomped.GetLevel(0, "leveldata");
        // The first level holds "-" at the first cell of its last row and at column 8 of odd row
        // 1, the slot odd rows leave empty.
        Assert.Equal("-", first.data[GameConfig.rows - 1, 0]);
        Assert.Equal("-", first.data[1, 8]);

        LevelsFossil fossils = new GameObject("fossils").AddComponent<LevelsFossil>();
        Assert.Equal(45, Enumerable.Range(0, 46).Count(i => fossils.GetLevel(i, "levelfossil") != null));
        // Each of the 45 fossil levels holds exactly one "0" cell.
        for (int i = 0; i < 45; i++)
            Assert.Equal(1, fossils.GetLevel(i, "levelfossil").data.Cast<string>().Count(cell => cell == "0"));

        // One full level of GameConfig.rowsInData lines of nine tokens, then a blank line, then a
        // two-line tail too short to be a level. The tail is dropped, leaving Count 1.
        string level = string.Join("\n", Enumerable.Repeat("1 2 3 4 5 6 7 8 9", GameConfig.rowsInData)) + "\n\n";
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "shortlevels.txt"), level + "123\n456\n");
        Levels shortFile = new GameObject("short").AddComponent<Levels>();
        Assert.Equal("9", shortFile.GetLevel(0, "shortlevels").data[4, 8]);
        Assert.Null(shortFile.GetLevel(1, "shortlevels"));
        Assert.Equal(1, shortFile.Count);
    }

    [Fact]
    public void CharToTypeMapsDigitsToColoursAndTheRestToNone()
    {
        // Digits map to Color1 to Color9 and letters continue from there, so "h" maps to Color17.
        // Both "-" and "0" map to None.
        Assert.Equal(Bubble.Type.Color1, Bubble.CharToType("1"));
        Assert.Equal(Bubble.Type.Color9, Bubble.CharToType("9"));
        Assert.Equal(Bubble.Type.Color17, Bubble.CharToType("h"));
        Assert.Equal(Bubble.Type.None, Bubble.CharToType("-"));
        Assert.Equal(Bubble.Type.None, Bubble.CharToType("0"));
    }
}
