/*
 * Builds a random grid maze for a Unity scene in which each cell is a 4-bit connection mask (1 up,
 * 2 right, 4 down, 8 left), parsed from one of several box-drawing templates and reshaped by
 * random legal moves within a stock of 6 straight and 7 corner cells. The constructor retries up
 * to 11 times until two dead ends lie at least 10 steps apart, then uses the farthest pair as
 * start and goal in random order. Cameras go on corners and T-junctions, are pruned when every
 * straight run they cover is also covered by another camera, and are topped up from straight cells
 * toward 7. The constructor then picks a few unique cells and fills autoMazeNode_ with per-cell
 * flags. The helpers all read and write the shared mazes_ grid and the two stock counters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;

internal class GenerateMaze
{
    /// <summary>
    /// Per-cell output indexed [y, x], filled last from mazes_, the start and goal, uniques_ and
    /// cameras_.
    /// </summary>
    public AutoMazeNode[,] autoMazeNode_;

    /// <summary>
    /// Rows of connection masks; bit i means an opening in direction i, where directions 0 to 3 use
    /// the offsets up, right, down, left as in the tables below.
    /// </summary>
    public List<List<int>> mazes_;

    /// <summary>
    /// Remaining straight stock, 6 minus the straights now in the grid; move checks refuse any move
    /// that would push it below zero.
    /// </summary>
    public int straightCount_;

    /// <summary>
    /// Remaining corner stock, counted the same way against a total of 7.
    /// </summary>
    public int cornerCount_;

    /// <summary>
    /// Start cell as {x, y}, one end of the farthest dead-end pair.
    /// </summary>
    public int[] startPos_;

    public int[] endPos_;

    /// <summary>
    /// Chosen {x, y} cells, taken from non-empty cells other than start and goal.
    /// </summary>
    public List<int[]> uniques_;

    public List<Camera> cameras_;

    /// <summary>
    /// Axis-aligned straight run between two cells; refCount counts the cameras whose cell lies
    /// inside it.
    /// </summary>
    public class Segment
    {
        public int[] start;
        public int[] end;
        public int refCount;

        public Segment(int[] s, int[] e)
        {
            start = s;
            end = e;
            refCount = 0;
        }
    }

    public GenerateMaze()
    {
        // Each character's index in this string is its connection mask, so IndexOf turns a
        // template character into a mask and a space becomes 0, an empty cell.
        string chars = " ┸┝┗┰┃┏┣┥┛━┻┓┫┳";
        // Templates, one string per grid row.
        var sources = new string[][]
        {
            new string[]{"┝┥"},
            new string[]{"┝┳┥"," ┸ "},
            new string[]{"┝┳┥","┏┻┓","┗━┛"},
            new string[]{"┏┳━┓","┃┣┥┃","┃┸┏┛","┗━┛ "},
            new string[]{"┰┰","┣┫","┗┛"},
            new string[]{"  ┰ ","┏┳┻┓","┃┸ ┃","┗━━┛"},
            new string[]{"┏┳┳┓","┃┸┸┃","┗━━┛"}
        };

        // 十分な距離の迷路ができるまで生成を繰り返す
        int[][] longestTpair = new int[][] { new int[0], new int[0] };
        int dist = 0;
        // The body runs once and then again while the post-decremented count is positive, so at
        // most 11 attempts; if none reaches distance 10, the last attempt's maze is kept.
        int tryCount = 10;
        do
        {
            mazes_ = new List<List<int>>();
            foreach (var maze in sources[UnityEngine.Random.Range(0, sources.Count())])
            {
                mazes_.Add(new List<int>());
                foreach (var pattern in maze)
                {
                    mazes_.Last().Add(chars.IndexOf(pattern));
                }
            }
            // 100回ランダムに変形
            for (int i = 0; i < 100; i++)
            {
                int tmpStraightCount = 0;
                int tmpCornerCount = 0;
                // 真直ぐ位置とカーブ位置を計算
                foreach (var maze in mazes_)
                {
                    foreach (var pattern in maze)
                    {
                        tmpStraightCount += isStraight(pattern) ? 1 : 0;
                        tmpCornerCount += isCorner(pattern) ? 1 : 0;
                    }
                }
                // Stock is recomputed before every move because each move changes the counts; with
                // 4 straights in the grid, straightCount_ becomes 2. The margin then added lets
                // moves reach one cell past the shape, and the random index picks one of the
                // currently legal moves.
                straightCount_ = 6 - tmpStraightCount;
                cornerCount_ = 7 - tmpCornerCount;

                // 周りに余白を持たして入れ替えに使う
                addMargin();
                // 入れ替えできる手数の乱数で入れ替え
                transformMaze((int)(UnityEngine.Random.value * transformationCount()));
            }
            // 余白を取って整える
            removeMargin();

            // ２点間で一番遠いルートを見つける
            List<int[]> tpArray = new List<int[]>();
            // Dead ends are cells with exactly one opening.
            for (int y = 0; y < mazes_.Count; y++)
            {
                for (int x = 0; x < mazes_[0].Count; x++)
                {
                    if (isTerminal(x, y))
                    {
                        tpArray.Add(new int[] { x, y });
                    }
                }
            }
            // 終端の組合せを作る
            List<int[][]> tpPairs = new List<int[][]>();
            // Pairs where both entries are the same point score 0 in calcDist and so never become
            // the longest.
            for (int i = 0; i < tpArray.Count - 1; i++)
            {
                for (int j = 1; j < tpArray.Count; j++)
                {
                    tpPairs.Add(new int[][] { tpArray[i], tpArray[j] });
                }
            }

            // ２点間で一番遠い
            dist = 0;
            // Only a strictly larger distance replaces the pair, so among equal distances the
            // first pair found wins.
            tpPairs.ForEach(pair =>
            {
                int tmp = calcDist(pair[0], pair[1], new List<int[]>());
                if (tmp > dist)
                {
                    dist = tmp;
                    longestTpair = new int[][] { pair[0], pair[1] };
                }
            });
            if (dist >= 10)
            {
                break;
            }
        } while (tryCount-- > 0);

        // startとgoalは乱数でひっくり返す
        if (UnityEngine.Random.value > 0.5)
        {
            longestTpair = new int[][] { longestTpair[1], longestTpair[0]};
        }
        startPos_ = longestTpair[0];
        endPos_ = longestTpair[1];

        // 真直ぐ位置とカーブ位置をカウント
        int straightCount = 0;
        int cornerCount = 0;
        // Corners, dead ends and T-junctions are where straight runs begin, so rays are cast from
        // them.
        var rayTPs = new List<int[]>();
        for (int y = 0; y < mazes_.Count; y++)
        {
            for (int x = 0; x < mazes_[0].Count; x++)
            {
                int pattern = mazes_[y][x];
                straightCount += isStraight(pattern) ? 1 : 0;
                if (isCorner(pattern))
                {
                    cornerCount += isCorner(pattern) ? 1 : 0;
                    rayTPs.Add(new int[] { x, y });
                }
                // Three-bit masks are T-junctions and one-bit masks are dead ends.
                if (pattern == 0b1110 || pattern == 0b1101 || pattern == 0b1011 || pattern == 0b0111 || pattern == 0b0001 || pattern == 0b0010 || pattern == 0b0100 || pattern == 0b1000)
                {
                    rayTPs.Add(new int[] { x, y });
                }
            }
        }
        // カーブと分岐にカメラを置く
        cameras_ = new List<Camera>();
        for (int y = 0; y < mazes_.Count; y++)
        {
            for (int x = 0; x < mazes_[0].Count; x++)
            {
                int pattern = mazes_[y][x];
                // Cameras go on the four corner masks and the four T-junction masks.
                if (pattern == 0b0011 || pattern == 0b0110 || pattern == 0b1100 || pattern == 0b1001 || pattern == 0b1011 || pattern == 0b1101 || pattern == 0b1110 || pattern == 0b0111)
                {
                    cameras_.Add(new Camera(x, y));
                }
            }
        }
        straightCount_ = 6 - straightCount;
        cornerCount_ = 7 - cornerCount;

        // カーブ航路と終端航路から線分を抜き出す
        var segments = rayTPs.Aggregate(new List<Segment>(), (rays, parts) =>
        {
            int pattern = mazes_[parts[1]][parts[0]];
            // カーブ航路と終端航路のcaseで方向を設定してrayをかける
            if (isCorner(pattern))
            {
                // A corner casts one ray along each of its two openings.
                for (int j = 0; j < 4; j++)
                {
                    if ((pattern & (1 << j)) != 0)
                    {
                        rays.Add(makeRay(parts[0], parts[1], j));
                    }
                }
            }
            else
            {
                // The table sends a dead end along its only opening and a T-junction along the arm
                // opposite its missing side; 0b0111 (up, right, down) maps to 1, so the ray goes
                // right.
                rays.Add(makeRay(parts[0], parts[1], new int[] { -1, 0, 1, -1, 2, -1, -1, 1, 3, -1, -1, 0, -1, 3, 2, -1 }[pattern]));
            }
            return rays;
        }).Aggregate(new List<Segment>(), (ss, ray) =>
        {
            // 完全に重複するのを除外
            if (ss.Any(segment => segment.start[0] == ray.end[0] && segment.start[1] == ray.end[1] && segment.end[0] == ray.start[0] && segment.end[1] == ray.start[1])) { return ss; }
            // start < end
            if (ray.start[0] > ray.end[0])
            {
                // Swapping per axis makes start ≤ end on both axes, so the containment test below
                // is a box check; this changes the ray's own arrays in place.
                int v = ray.start[0];
                ray.start[0] = ray.end[0];
                ray.end[0] = v;
            }
            if (ray.start[1] > ray.end[1])
            {
                int v = ray.start[1];
                ray.start[1] = ray.end[1];
                ray.end[1] = v;
            }
            ss.Add(new Segment(ray.start, ray.end));
            return ss;
        });
        // Camera is a struct, but each copy shares the same segments list, so adding through the
        // lambda's copy reaches the stored camera.
        cameras_.ForEach(camera =>
        {
            segments.ForEach(segment =>
            {
                // 含まれるか
                if (segment.start[0] <= camera.x && camera.x <= segment.end[0] && segment.start[1] <= camera.y && camera.y <= segment.end[1])
                {
                    camera.segments.Add(segment);
                    segment.refCount++;
                }

            });
        });
        
        // 視野が被る奴を書き出す
        cameras_ = cameras_.Aggregate(new List<Camera>(), (List<Camera> cameras, Camera camera) =>
        {
            // 完全に検知済みのカメラをチェックしない
            if (camera.segments.All(segment => segment.refCount > 1))
            {
                // All is true on an empty list, so a camera covering no segment is also dropped.
                // Cameras are checked in list order and dropping one lowers its segments' counts,
                // so later cameras see fewer sharers, while kept cameras are never rechecked.
                camera.segments.ForEach(segment => { segment.refCount -= 1; });
            }
            else
            {
                cameras.Add(camera);
            }
            return cameras;
        });

        // 残りに直線を足して7つに調整
        var restCameras = new List<Camera>();
        // Straight cells are the pool used to pad the camera list.
        for (int y = 0; y < mazes_.Count; y++)
        {
            for (int x = 0; x < mazes_[0].Count; x++)
            {
                int pattern = mazes_[y][x];
                if (pattern == 0b0101 || pattern == 0b1010)
                {
                    restCameras.Add(new Camera(x, y));
                }
            }
        }
        Shuffle(restCameras);
        // Take with a count of zero or less yields nothing, so no padding is added once there are
        // 7 or more cameras; with few straights the total can stay below 7.
        restCameras.Take(7 - cameras_.Count).ToList().ForEach((restCamera) => cameras_.Add(restCamera));
        Shuffle(cameras_);

        // スタートとゴール以外からユニークを選ぶ
        uniques_ = new List<int[]>();
        for (int y = 0; y < mazes_.Count; y++)
        {
            for (int x = 0; x < mazes_[0].Count; x++)
            {
                if (mazes_[y][x] != 0)
                {
                    if (x != startPos_[0] || y != startPos_[1])
                    {
                        if (x != endPos_[0] || y != endPos_[1])
                        {
                            uniques_.Add(new int[] { x, y });
                        }
                    }
                }
            }
        }
        Shuffle(uniques_);
        // The count is (int)(Random.value * 3) + 1, so a value of 0.5 keeps 1 + 1 = 2 cells.
        uniques_ = uniques_.Take((int)(UnityEngine.Random.value * 3.0f)+1).ToList();

        // 各マスをそれぞれ設定
        autoMazeNode_ = new AutoMazeNode[mazes_.Count, mazes_[0].Count];
        for (int y = 0; y < mazes_.Count; y++)
        {
            for (int x = 0; x < mazes_[0].Count; x++)
            {
                autoMazeNode_[y, x] = new AutoMazeNode();
                var mn = autoMazeNode_[y, x];
                int pattern = mazes_[y][x];
                // Flags come from the same bits as mazes_: 4 down, 8 left, 1 up, 2 right.
                mn.is_down = ((pattern & 0b0100) != 0);
                mn.is_left = ((pattern & 0b1000) != 0);
                mn.is_up = ((pattern & 0b0001) != 0);
                mn.is_right = ((pattern & 0b0010) != 0);
                mn.is_start = (x == startPos_[0] && y == startPos_[1]);
                mn.is_goal = (x == endPos_[0] && y == endPos_[1]);
                mn.is_unique = (uniques_.FindIndex(u => u[0] == x && u[1] == y) != (-1));
                mn.view_id = cameras_.FindIndex(c => c.x == x && c.y == y);
                // view_id is the 1-based position in the shuffled camera list, or -1 when the cell
                // has no camera.
                if (mn.view_id != (-1)) { mn.view_id += 1; }
            }
        }
    }
    /// <summary>
    /// Camera position and the segments it covers.
    /// </summary>
    public struct Camera
    {
        public int x;
        public int y;
        public List<Segment> segments;
        public Camera(int _x, int _y) { x = _x; y = _y; segments = new List<Segment>(); }
    }

    // リスト順を入れ替える
    public static void Shuffle<T>(List<T> list)
    {
        // Fisher–Yates: each step swaps slot n with a random k in [0, n], since the int overload
        // of Range excludes its maximum.
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            T tmp = list[k];
            list[k] = list[n];
            list[n] = tmp;
        }
    }

    // 周りの余白を取る
    private void removeMargin()
    {
        //remove top
        while (mazes_[0].All((m) => m == 0)) { mazes_.RemoveAt(0); }
        // Trims all-zero rows from the bottom; the loops below do the same for columns.
        while (mazes_[mazes_.Count - 1].All((m) => m == 0)) { mazes_.RemoveAt(mazes_.Count - 1);}
        //remove left
        while (mazes_.All((l) => l[0] == 0)) { mazes_.ForEach(l => l.RemoveAt(0));}
        //remove right
        while (mazes_.All((l) => l.Last() == 0)) { mazes_.ForEach(l => l.RemoveAt(l.Count - 1));}
    }

    // 壁の周りに余白をいれる
    private void addMargin()
    {
        // あったらいれない
        removeMargin();
        // The grid is trimmed first, so margins never stack; after trimming, every border line
        // holds a non-empty cell, so each side gains exactly one ring of zeros.
        var line = new List<int>();
        mazes_[0].ForEach((m) => { line.Add(0); });

        // add top
        if (mazes_[0].Any((m) => m != 0)) { mazes_.Insert(0, line); }

        // add margin bottom
        line = new List<int>();
        // The bottom line takes its width from mazes_[0] after the top insert, so both added rows
        // have the same width.
        mazes_[0].ForEach((m) => { line.Add(0); });
        if (mazes_[mazes_.Count-1].Any((m) => m != 0)) { mazes_.Add(line); }

        // left
        if (mazes_.Any((l) => l[0] != 0)) { mazes_.ForEach(l => l.Insert(0,0)); }

        // right
        if (mazes_.Any((l) => l.Last() != 0)) { mazes_.ForEach(l => l.Add(0)); }
    }

    // 2*2のブロックをつくる
    private int[] makeBlock(int x, int y)
    {
        // Cells run clockwise from top-left: [0] TL, [1] TR, [2] BR, [3] BL, so cell i sits on the
        // side matching direction bit i, which _movePath relies on.
        return new int[] { mazes_[y][x], mazes_[y][x+1], mazes_[y+1][x+1], mazes_[y+1][x] };
    }
    
    // パターン後最の入れ替えを反映
    private int[] _movePath(int[] block, int dirNo)
    {
        // The roles rotate with dirNo. For dirNo 0, the link between BL (rev) and BR (to) is
        // removed and a link between TL (from) and TR (thru) is added, moving the passage from the
        // bottom pair to the top pair.
        int from = dirNo;
        int thru = (dirNo + 1) % 4;
        int to = (dirNo + 2) % 4;
        int rev = (dirNo + 3) % 4;

        // 逆方向消去
        block[rev] &= ~(1 << thru);
        block[to] &= ~(1 << rev);
        // 通路追加
        block[from] |= (1 << thru);
        block[thru] |= (1 << rev);
        // カーブ航路追加
        if ((block[rev] & ((1 << to) | (1 << rev))) != 0)
        {
            // If the rev cell still opens outward (to or rev side), it is linked to the from cell
            // so the path stays joined; otherwise that vertical link is cleared.
            block[rev] |= (1 << from);
            block[from] |= (1 << to);
        }
        else
        {
            block[rev] &= ~(1 << from);
            block[from] &= ~(1 << to);
        }
        // カーブ航路追加
        if ((block[to] & ((1 << thru) | (1 << to))) != 0)
        {
            // The same repair joins the to cell with the thru cell.
            block[to] |= (1 << from);
            block[thru] |= (1 << to);
        }
        else
        {
            block[to] &= ~(1 << from);
            block[thru] &= ~(1 << to);
        }

        // The block is changed in place and then returned, so a caller's array no longer holds the
        // old values.
        return block;
    }

    // パターンの入れ替えを 
    private void movePath(int x, int y, int dir)
    {
        // Written back in makeBlock's clockwise order.
        int[] ret = _movePath(makeBlock(x, y), dir);
        mazes_[y][x] = ret[0];
        mazes_[y][x + 1] = ret[1];
        mazes_[y + 1][x + 1] = ret[2];
        mazes_[y + 1][x] = ret[3];
    }

    // 終端航路の方向を入れ替え
    private void moveTerminal(int x, int y, int dirNo)
    {
        // Toggling the shared edge on both sides either extends a dead end into an empty neighbour
        // or pulls it back out of one.
        mazes_[y][x] ^= (1 << dirNo);
        mazes_[y + new int[] { -1, 0, 1, 0 }[dirNo]][x + new int[] { 0, 1, 0, -1 }[dirNo]] ^= (1 << (dirNo + 2) % 4);
    }

    // 終端航路チェック
    private bool isTerminal(int x, int y)
    {
        // A terminal has exactly one opening bit.
        int base_pat = mazes_[y][x];
        return (base_pat == 0b0001 || base_pat == 0b0010 || base_pat == 0b0100 || base_pat == 0b1000);
    }

    // 終端航路チェック2
    private bool isIncludeTerminal(int x, int y)
    {
        return (isTerminal(x, y) || isTerminal(x + 1, y) || isTerminal(x, y + 1) || isTerminal(x + 1, y + 1));
    }

    // 直線の航路
    private bool isStraight(int pattern)
    {
        return (pattern == 0b0101 || pattern == 0b1010);
    }

    // カーブの体型
    private bool isCorner(int pattern)
    {
        return (pattern == 0b0011 || pattern == 0b0110 || pattern == 0b1100 || pattern == 0b1001);
    }

    // パターンが入れ替え可能かチェック
    private bool canMovePath(int x, int y, int dirNo)
    {
        int from = dirNo;
        int thru = (dirNo + 1) % 4;
        int to = (dirNo + 2) % 4;
        int rev = (dirNo + 3) % 4;

        // Before simulating, the move is rejected if the block touches a dead end, if the rev–to
        // link to be moved is absent, if the from–thru link already exists, or if the from or thru
        // cell already opens outward without linking to its partner.
        int[] block = new int[] { mazes_[y][x], mazes_[y][x+1], mazes_[y+1][x+1], mazes_[y+1][x] };

        // 終端を含むブロックは入れ替えない
        if (isIncludeTerminal(x,y)) { return false; }
        // ベースの航路でない場合は歪な航路になるのでダメ
        if ((block[rev] & (1 << thru)) == 0) { return false; }

        // 入替先に航路が出てたら川みたいになるのでダメ カーブも不可
        if ((block[from] & (1 << thru)) != 0) { return false; }

        // 入替先が可のadd-rhomboidパターンだったらダメ
        if ((block[from] & ((1 << from) | (1 << rev))) != 0 &&
            (block[from] & (1 << to)) == 0)
        { return false; }
        // to-rhomboidも不可
        if ((block[thru] & ((1 << from) | (1 << thru))) != 0 &&
            (block[thru] & (1 << to)) == 0)
        { return false; }

        // 入れ替えたパターンを調査
        int[] change = _movePath(block, dirNo);
        // 航路不可なのでNG
        if (change[0] == 0b1111 || change[1] == 0b1111 || change[2] == 0b1111 || change[3] == 0b1111)
        {
            // A four-way cell is not allowed.
            return false;
        }

        // 入れ替え後の航路の数が足りなければダメ
        int straight = 0;
        // straight and corner end up as the count before the move minus the count after it; with a
        // stock of 1, 1 straight before and 3 after, 1 + (1 − 3) = −1 rejects the move.
        int corner = 0;
        for (int i = 0; i < 4; i++)
        {
            if (isStraight(change[i])) { straight -= 1; }
            if (isCorner(change[i])) { corner -= 1; }
        }
        // The block is read again because _movePath overwrote the array.
        block = makeBlock(x, y);
        for (int i = 0; i < 4; i++)
        {
            if (isStraight(block[i])) { straight += 1; }
            if (isCorner(block[i])) { corner += 1; }
        }
        // Straight数とコーナー数の在庫があればOK
        return (straightCount_ + straight >= 0 && cornerCount_ + corner >= 0);
    }

    // 航路の方向入れ替えチェック
    private bool canMoveTerminal(int x, int y, int dirNo)
    {
        if (isTerminal(x,y))
        {
            // Callers only pass x, y > 0 below the last row and column, so this neighbour lies
            // inside the grid.
            int nextto = mazes_[y + new int[] { -1, 0, 1, 0 }[dirNo]][x + new int[] { 0, 1, 0, -1 }[dirNo]];
            int f = (1 << dirNo);
            int o = (1 << (dirNo + 1) % 4);
            int t = (1 << (dirNo + 2) % 4);
            int r = (1 << (dirNo + 3) % 4);
        
            // 移動先が空なら終端を伸ばす
            if (nextto == 0)
            {
                // Extending adds direction dirNo to the dead end; if its one opening is t, the
                // opposite side, the cell becomes a straight, otherwise a corner, and that stock
                // must be positive.
                nextto = mazes_[y][x];
                if (nextto == t)
                {
                    return (straightCount_ > 0);
                }
                else
                {
                    return (cornerCount_ > 0);
                }
            }
            else
            {
                // The neighbour must open back toward this cell (t) and be a straight or a corner;
                // toggling then empties this cell and leaves the neighbour as the new dead end.
                return (nextto == (f | t) || nextto == (t | o) || nextto == (t | r));
            }

        }
        return false;
    }

    // 航路入替が可能な回数
    private int transformationCount()
    {
        // Loop bounds keep the +1 cells of each block inside the grid, and the x, y > 0 guard
        // keeps the up and left neighbours inside it too.
        int ret = 0;
        for (int y = 0;y<mazes_.Count-1;y++)
        {
            for (int x=0;x<mazes_[y].Count-1;x++)
            {
                for (int dirNo = 0;dirNo < 4;dirNo++)
                {
                    if (canMovePath(x, y, dirNo)) { ret += 1; }
                }
                if (0 < x && 0 < y)
                {
                    for (int dirNo = 0; dirNo < 4; dirNo++)
                    {
                        if (canMoveTerminal(x, y, dirNo)) { ret += 1; }
                    }
                }
            }
        }
        return ret;
    }

    // 航路入れ替えの順々実行
    private void transformMaze(int no)
    {
        int current = 0;
        for (int y = 0; y < mazes_.Count - 1; y++)
        {
            for (int x = 0; x < mazes_[y].Count - 1; x++)
            {
                for (int dirNo = 0; dirNo < 4; dirNo++)
                {
                    if (canMovePath(x, y, dirNo))
                    {
                        // The no-th valid move is applied by scanning in exactly the same order as
                        // transformationCount. The two loops must stay identical, or the count and
                        // the chosen move will not match. With no valid moves, nothing is changed.
                        if (current++ == no) { movePath(x, y, dirNo); }
                    }
                }
                if (0 < x && 0 < y)
                {
                    for (int dirNo = 0; dirNo < 4; dirNo++)
                    {
                        if (canMoveTerminal(x, y, dirNo))
                        {
                            // Dead-end moves for an origin are counted after its four block moves,
                            // matching transformationCount.
                            if (current++ == no) { moveTerminal(x, y, dirNo); }
                        }
                    }
                }
            }
        }
    }

    // 二点間の距離を再帰的にたどる
    private int calcDist(int[] s,int[] d,List<int[]> path)
    {
        // 同じなら距離0
        if (s[0] == d[0] && s[1] == d[1]) { return 0; }
        // 行先の距離一番短い経路を選ぶ
        path.Add(s);
        // Depth-first search: a closed direction or a cell already on the path scores 1000, and
        // the rest recurse plus one step, so the result is the shortest step count. Two connected
        // neighbours give 0 + 1 = 1.
        int mindist = new int[] { 0, 1, 2, 3 }.Min(dirNo =>
        {
            int x = s[0] + new int[] { 0, 1, 0, -1 }[dirNo];
            int y = s[1] + new int[] { -1, 0, 1, 0 }[dirNo];
            if ((mazes_[s[1]][s[0]] & (1 << dirNo)) == 0 ||
                path.Any(p => p[0] == x && p[1] == y))
            {
                return 1000;
            }
            return calcDist(new int[] { x, y }, d, path) + 1;
        });
        // Removing the cell lets sibling branches pass through it again.
        path.RemoveAt(path.Count-1);
        return mindist;
    }

    // パターンから目的地まで航路を終端から上下左右にひく
    private Segment makeRay(int sx,int sy,int dirNo)
    {
        // The ray steps once, then continues while the current cell opens further in the same
        // direction. Going right from (1,1) across a horizontal straight at (2,1) into a corner at
        // (3,1) without a right opening ends at (3,1).
        int tx = new int[] { 0, 1, 0, -1 }[dirNo];
        int ty = new int[] { -1, 0, 1, 0 }[dirNo];
        int x = sx + tx;
        int y = sy + ty;
        while((mazes_[y][x] & (1 << dirNo)) != 0)
        {
            x += tx;
            y += ty;
        }
        return new Segment(new int[] { sx, sy }, new int[] { x, y });
    }
}
