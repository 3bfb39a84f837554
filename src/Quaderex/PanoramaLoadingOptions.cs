using System.Collections.Generic;

namespace Quaderex
{
  /**
   * Panorama loading options.
   */
  public class PanoramaLoadingOptions : Options
  {
    /// <summary>
    /// An empty constructor leaves the options dictionary with no keys. Every getter below then
    /// depends on how Options handles a key that was never set.
    /// </summary>
    public PanoramaLoadingOptions()
    {
    }
    
    // ------------------------------------------------------------------------
    /**
     * Pan.
     *
     * Pan angle horizontally away from the photographing direction.
     *
     * @return {double} Pan angle.
     */
    public double GetPan()
    {
      // This is a direct unboxing cast, so the stored value must be a boxed double. An int stored
      // under "pan" would throw InvalidCastException.
      return (double)options["pan"];
    }

    /**
     * Pan.
     *
     * Set pan angle horizontally away from the photographing direction.
     *
     * @param {double} angle Pan angle.
     */
    public void SetPan(double angle)
    {
      options["pan"] = angle;
    }

    // ------------------------------------------------------------------------
    /**
     * Tilt.
     *
     * Tilt angle vertically away from the photographing direction.
     *
     * @return {double} Tilt angle.
     */
    public double GetTilt()
    {
      return (double)options["tilt"];
    }

    /**
     * Tilt.
     *
     * Set tilt angle vertically away from the photographing direction.
     *
     * @param {double} angle Tilt angle.
     */
    public void SetTilt(double angle)
    {
      options["tilt"] = angle;
    }

    // ------------------------------------------------------------------------
    /**
     * Field of view.
     *
     * Hoziontal field of view angle in degrees.
     *
     * @return {double} Field of view angle.
     */
    public double GetFOV()
    {
      return (double)options["fov"];
    }

    /**
     * Field of view.
     *
     * Set hoziontal field of view angle in degrees.
     *
     * @param {double} angle Field of view angle.
     */
    public void SetFOV(double angle)
    {
      options["fov"] = angle;
    }

    // ------------------------------------------------------------------------
    /**
     * Viewpoint to be set to look towards a given coordinate.
     *
     * Use <pre>lookAtCoordinate</pre> option to give the coordinate.
     * Use <pre>lookAtCoordinateCRS</pre> option to give the CRS of that coordinate.
     */
    public bool GetLookAt()
    {
      // The cast to bool fails with an exception if "lookAt" holds null, so set it before reading
      // it.
      return (bool)options["lookAt"];
    }

    public void SetLookAt(bool value)
    {
      options["lookAt"] = value;
    }

    // ------------------------------------------------------------------------
    /**
     * Viewpoint will be set to look towards a given coordinate.
     *
     * The coordinate is given using option <pre>lookAtCoordinate</pre>.
     *
     * @return {Coordinate} Coordinate object.
     */
    public Coordinate GetLookAtCoordinate()
    {
      // A null stored under the key gives back null instead of a Coordinate.
      if (options["lookAtCoordinate"] == null)
        return null;
      // The stored value must be a Dictionary<string, object>, which is the form
      // SetLookAtCoordinate writes.
      return new Coordinate ((Dictionary<string, object>)options["lookAtCoordinate"]);
    }

    /**
     * The viewpoint to be set to look towards a coordinate.
     *
     * @param {Coordinate} coordinate Coordinate object.
     */
    public void SetLookAtCoordinate(Coordinate coordinate)
    {
      // coordinate is dereferenced without a check, so a null coordinate throws. Clearing the
      // option needs a different path.
      options["lookAtCoordinate"] = coordinate.GetParameters();
    }

    // ------------------------------------------------------------------------
    /**
     * Viewpoint to be set to look towards a given coordinate.
     *
     * @return {string} CRS.
     */
    public string GetLookAtCoordinateCRS()
    {
      // Casting to string is safe for null, so an unset-but-present key returns null.
      return (string)options["lookAtCoordinateCRS"];
    }

    /**
     * The viewpoint to be set to look towards a coordinate.
     *
     * @param {string} crs CRS of the <pre>lookAtCoordinate</pre>.
     */
    public void SetLookAtCoordinateCRS(string crs)
    {
      options["lookAtCoordinateCRS"] = crs;
    }
  }
}
