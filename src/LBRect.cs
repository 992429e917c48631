/*
 * Axis-aligned rectangle stored as left, bottom, width and height; right and top are derived from
 * these values.
 */
using UnityEngine;

public class LBRect {

	private float _left = 0;
	private float _bottom = 0;
	private float _width = 0;
	private float _height = 0;

	public LBRect(float left, float bottom, float width, float height)
	{
		_left = left;
		_bottom = bottom;
		_width = width;
		_height = height;
	}

	//////////////////////////////////////////////////
	// Properties

	public float left {
    get { return _left; }
    set { _left = value; }
  }

	public float right {
    get { return _left + _width; }
    // With left at 4, setting right to 10 makes the width 6; a right below left gives a negative
    // width.
    set { _width = value - _left; }
  }

	public float bottom {
    get { return _bottom; }
    set { _bottom = value; }
  }

	public float top {
    get { return _bottom + _height; }
    set { _height = value - _bottom; }
  }

	public float width {
    get { return _width; }
  }

	public float height {
    get { return _height; }
    set { _height = value; }
  }

	//////////////////////////////////////////////////
	// Methods

	public bool IsInInnerOffset(float offset, float x, float y) {
    // Edges are inclusive; with left 0, width 10 and offset 2, x values from 2 to 8 pass.
    return x >= _left+offset && x <= _left+_width-offset && y >= _bottom+offset && y <= _bottom+_height-offset;
  }

	public bool IsInBounds(Vector3 hit) {
		return IsInInnerOffset(0, hit.x, hit.y);
  }

}
