/*
 * Addresses the collection detail screen. Slug, collection type, an optional workout selection and
 * optional sort settings become address parameters. Only the slug and the workout selection are
 * kept as properties. Any uses the private constructor with empty parameters.
 */
using System;
using Sydenor.Backend.Sort;

namespace Sydenor.Backend.ContentProvider
{
  public class CollectionDetailScreenAddress : BaseScreenAddress
  {
    public const string CollectionSlugParamName = "collection-slug";
    public const string CollectionTypeParamName = "collection-type";
    public const string WorkoutSelectionParamName = "workout-id";

    public static readonly CollectionDetailScreenAddress Any = new CollectionDetailScreenAddress();

    public string CollectionSlug { get; }
    public string WorkoutSelectionId { get; }

    private CollectionDetailScreenAddress() : base(ScreenType.CollectionDetailScreen, AddressParameters.Empty)
    {
    }

    public CollectionDetailScreenAddress(
      string collectionSlug,
      string collectionType,
      SortSettings? sortSettings = null,
      string workoutSelectionId = null
    ) : base(
      ScreenType.CollectionDetailScreen,
      new Func<AddressParameters>(
        () =>
        {
          // The parameters are built inside an immediately invoked lambda, because a base
          // constructor argument must be one expression and cannot hold statements.
          AddressParameters.AddressParametersBuilder parametersBuilder = AddressParameters.Builder()
            .Add(CollectionSlugParamName, collectionSlug)
            .Add(CollectionTypeParamName, collectionType);

          // A null or empty workout id adds no workout-id parameter at all.
          if (!string.IsNullOrEmpty(workoutSelectionId))
          {
            parametersBuilder.Add(WorkoutSelectionParamName, workoutSelectionId);
          }

          // Sort parameters are merged after the fixed ones. Without sort settings, the builder's
          // result is merged with Empty.
          return parametersBuilder.Build()
            .Merge(
              sortSettings?.ToContainerAddressParams() ?? AddressParameters.Empty
            );
        }
      )()
    )
    {
      CollectionSlug = collectionSlug;
      WorkoutSelectionId = workoutSelectionId;
    }
  }
}
