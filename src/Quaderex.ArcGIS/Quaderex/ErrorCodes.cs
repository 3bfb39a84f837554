/*
 * Holds numeric error codes as integer constants, one for each failure kind, grouped by area:
 * configuration, initialization, publications, panoramas, field of view, photo positions, layers,
 * help and measurements.
 */
namespace Quaderex
{
  /// <summary>
  /// Static class of const fields: the compiler copies each value into the code that reads it, so
  /// renumbering needs those callers rebuilt.
  /// </summary>
  static class ErrorCodes
  {
    /// <summary>
    /// Codes run 1 through 19 with no gaps or repeats, so each number maps to exactly one constant.
    /// </summary>
    public const int CONFIG_LOAD_ERROR = 1;
    public const int INITIALIZATION_ERROR = 2;
    public const int PUBLICATIONS_LOAD_ERROR = 3;
    public const int PUBLICATIONS_CONNECTION_TIMEOUT = 4;
    public const int OPEN_PANORAMA_NOINFO_ERROR = 5;
    public const int FOV_LEGEND_ENTRY_CHECK_ERROR = 6;
    public const int FOV_EXTENT_ERROR = 7;
    public const int FOV_STYLE_GENERATION_ERROR = 8;
    public const int FOV_FOVPOLYGON_GENERATION_ERROR = 9;
    public const int PHOTOPOSITIONS_EXTENT_ERROR = 10;
    public const int PHOTOPOSITIONS_STYLE_GENERATION_ERROR = 11;
    public const int PHOTOPOSITIONS_POSITIONS_GENERATION_ERROR = 12;
    public const int LAYER2PANO_NO_LAYERS_ERROR = 13;
    public const int HELP_NO_HELPURL_ERROR = 14;
    public const int MEASUREMENTS_EXTENT_ERROR = 15;
    public const int MEASUREMENTS_STYLE_GENERATION_ERROR = 16;
    public const int MEASUREMENTS_POSITIONS_GENERATION_ERROR = 17;
    public const int MEASUREMENTS_NO_LAYERS_ERROR = 18;
    public const int MEASUREMENTS_FEATURE_STORE_ERROR = 19;
  }
}
