/*
 * Backs a challenge details screen. A derived view model calls Init with a challenge and the
 * user's participation. Init copies the challenge into bindable properties, sets the status and
 * button flags, refreshes the shared progress child, and starts background loads of the header
 * image and the friends leaderboard. Derived classes supply ShowButtons and UserId, and the
 * UpdateProgress and ViewCatches steps. UpdateProgress also runs whenever the view appears and
 * after a challenge is accepted.
 */
using System;using System.Linq;using System.Threading.Tasks;using Nito.AsyncEx;using JalvoTro.Web.Api.Models.Tournaments;using PelraRio.Common.AppStart.Config;using PelraRio.Common.Services.Api;using PelraRio.Common.Services.Data;using PelraRio.Common.Services.Media;using PelraRio.Domain.Tournaments;using Microsoft.Extensions.DependencyInjection;using PelraRio.Common.ViewModels.Challenges;using Color = System.Drawing.Color;
namespace PelraRio.Common.ViewModels.Challenges
{public abstract class ChallengeDetailsViewModel:ViewModelBase{private static string PlaceholderImage="profile";
private bool _fromShare;private Color _statusColor;private string _statusText;private bool _isParticipating;private string imagePath;private DateTimeOffset?_completed;private bool _showChallengeFriendButton;private bool _showAcceptButton;private bool _showSpoils;private string _description;private string _spoils;private DateTimeOffset _endTime;private readonly IAppConfig _appConfig;protected readonly ChallengeDataService ChallengeService;protected readonly ApiService _apiService;private MvvmCross.ViewModels.MvxObservableCollection<FriendProgressListItemViewModel>_friendProgress=new MvvmCross.ViewModels.MvxObservableCollection<FriendProgressListItemViewModel>();public abstract bool ShowButtons{get;}
public abstract string UserId{get;}
protected abstract System.Threading.Tasks.Task UpdateProgress();
protected abstract System.Threading.Tasks.Task ViewCatches();
protected Challenge Challenge{get;set;}
protected Participation Participation{get;set;}
/// <summary>
/// ChallengeProgressViewModel is created by its initializer before this body runs, so the progress
/// child already exists when its view-catches command is pointed at the derived ViewCatches.
/// </summary>
public ChallengeDetailsViewModel(ChallengeDataService challengeService,ApiService apiService,IAppConfig appConfig){ChallengeService=challengeService;_apiService=apiService;_appConfig=appConfig;ChallengeProgressViewModel.ViewCatchesCommand=new MvvmCross.Commands.MvxAsyncCommand(ViewCatches);}
public string ShareButtonText=>"Challenge a Friend";
public MvvmCross.Commands.IMvxAsyncCommand ShareChallengeCommand=>new MvvmCross.Commands.MvxAsyncCommand(()=>Share());
public Color StatusColor{get=>_statusColor;set=>SetProperty(ref _statusColor,value);}
public string StatusText{get=>_statusText;set=>SetProperty(ref _statusText,value);}
public bool HasSomeFriendProgress=>FriendProgress!=null&&FriendProgress.Count()>0;
public int NumberOfFriendsProgress=>FriendProgress?.Count()??0;
public string ExplanationTitle=>"Earn Your Bragging Rights!";
public string ExplanationDetails=>"Challenges are more fun with friends.  Challenge a friend and see how you stack up against them!";
/// <summary>
/// Must run before the other members are used, because Challenge is dereferenced here, in
/// RefreshViewFromChallenge and in both loaders. ShowButtons is read once here, so its value at
/// Init time fixes both button flags. UpdateProgress and the two loaders are started without being
/// awaited, so their results arrive after Init returns.
/// </summary>
protected void Init(Challenge challenge,Participation participation,bool fromShare){_fromShare=fromShare;Challenge=challenge;Participation=participation;TargetCatchCount=Challenge.TargetCatchCount;Name=Challenge.Name;Description=Challenge.Description;Spoils=Challenge.RewardsDescription;ShowSpoils=!string.IsNullOrWhiteSpace(Challenge.RewardsDescription);StartTime=Challenge.Start;EndTime=Challenge.End;ImageUrl=Challenge.ImageUrl;IsParticipating=participation!=null;var(text,color)=Challenge.GetStatusLabel(false);StatusText=text;StatusColor=color;ShowChallengeFriendButton=ShowButtons&&!IsEnded;ShowAcceptButton=ShowButtons&&!IsEnded;UpdateProgress().Ignore();RefreshViewFromChallenge();Task.Run(()=>LoadHeaderImage()).Ignore();Task.Run(()=>LoadFriendProgress()).Ignore();}
/// <summary>
/// Without a participation, the count and percent fall back to 0 and the View Catches button stays
/// hidden. Example: 3 catch waypoints against a target of 10 gives the label "3 of 10 Catches".
/// </summary>
protected void RefreshViewFromChallenge(){Completed=Participation?.Completed;ChallengeProgressViewModel.CurrentCatchCount=Participation?.CatchWaypointIds.Length??0;ChallengeProgressViewModel.CompletionPercent=Participation?.CompletionPercent??0;ChallengeProgressViewModel.ShowViewCatchesButton=ChallengeProgressViewModel.CurrentCatchCount>0;ChallengeProgressViewModel.CountLabelText=$"{ChallengeProgressViewModel.CurrentCatchCount} of {TargetCatchCount} Catches";ChallengeProgressViewModel.ProgressBarColor=ChallengeProgressViewModel.GetProgressColor(Challenge,Participation);}
/// <summary>
/// Sorts entries by catch count, highest first, and flags the entry whose participant id matches
/// the logged-in user. A failed call keeps the existing list. A success replaces the whole
/// collection, so the setter refreshes the count bindings.
/// </summary>
async Task LoadFriendProgress(){var serviceResult=await _apiService.GetFriendsLeaderboard(Challenge.Id);if(serviceResult.Failure)return;var list=serviceResult.Payload.OrderByDescending(l=>l.Catches).ToArray();FriendProgress=new MvvmCross.ViewModels.MvxObservableCollection<FriendProgressListItemViewModel>(list.Select(l=>new FriendProgressListItemViewModel(l.Participant.UserId.ToString()==LoginManager.UserId,Challenge,l)));}
public string ImageUrl{get;set;}
/// <summary>
/// ImagePath falls back to the placeholder when there is no URL, when no file exists at the data
/// path plus the URL after the media fetch, or when any step throws. The fetch's return value is
/// not read.
/// </summary>
async Task LoadHeaderImage(){if(string.IsNullOrWhiteSpace(ImageUrl)){ImagePath=PlaceholderImage;return;}
try{var mediaService=MvvmCross.Mvx.IoCProvider.Resolve<MediaService>();var anglrMedia=await mediaService.GetAnglrPhotoData(ImageUrl,JalvoTro.Shared.Enums.ZaldevanMediaType.ProfilePicture);var filePath=FileManager.GetAnglrDataPath()+"/"+ImageUrl;if(System.IO.File.Exists(filePath)){ImagePath=filePath;}
else{ImagePath=PlaceholderImage;}}
catch(Exception){ImagePath=PlaceholderImage;}}
public int TargetCatchCount{get;set;}
public DateTimeOffset?Completed{get=>_completed;set{if(_completed==value)return;var oldValue=_completed;SetProperty(ref _completed,value);if(value.HasValue&&!oldValue.HasValue)
RaisePropertyChanged(nameof(Completed));}}
private bool IsCompleted=>Completed.HasValue;
private bool IsInProgress=>!IsCompleted&&!IsEnded;
/// <summary>
/// Compares only the date parts, so a challenge ending today is not yet ended. Example: with an end
/// date of the 5th, the 5th at 23:00 counts as not ended and the 6th counts as ended.
/// </summary>
private bool IsEnded=>EndTime.Date.CompareTo(DateTimeOffset.Now.Date)<0;
public bool ShowChallengeFriendButton{get=>_showChallengeFriendButton;set{SetProperty(ref _showChallengeFriendButton,value);}}
public bool ShowAcceptButton{get=>_showAcceptButton;set{SetProperty(ref _showAcceptButton,value);}}
public bool ShowSpoils{get=>_showSpoils;set=>SetProperty(ref _showSpoils,value);}
/// <summary>
/// Also notifies the accept button's text and enabled state, because both are derived from this
/// flag.
/// </summary>
public bool IsParticipating{get=>_isParticipating;set{_isParticipating=value;RaisePropertyChanged(nameof(IsParticipating));RaisePropertyChanged(nameof(AcceptButtonIsEnabled));RaisePropertyChanged(nameof(AcceptButtonText));}}
public string ImagePath{get=>imagePath;set{imagePath=value;RaisePropertyChanged(nameof(ImagePath));}}
public string Name{get;set;}
public string Description{get=>_description;set=>SetProperty(ref _description,value);}
public string Spoils{get=>_spoils;set=>SetProperty(ref _spoils,value);}
public DateTimeOffset StartTime{get;set;}
public DateTimeOffset EndTime{get=>_endTime;set{_endTime=value;RaisePropertyChanged(nameof(ShowChallengeFriendButton));RaisePropertyChanged(nameof(ShowAcceptButton));RaisePropertyChanged(nameof(ChallengeDatesText));}}
/// <summary>
/// Example: a start of March 3 and an end of April 20 render as "calendar Mar 03 - Apr 20".
/// </summary>
public string ChallengeDatesText=>$"calendar {StartTime:MMM dd} - {EndTime:MMM dd}";
public ChallengeProgressViewModel ChallengeProgressViewModel{get;set;}=new ChallengeProgressViewModel();
public string AcceptButtonText=>IsParticipating?"Challenge Accepted":"Accept Challenge";
public bool AcceptButtonIsEnabled=>!IsParticipating;
public MvvmCross.Commands.IMvxAsyncCommand AcceptChallengeCommand=>new MvvmCross.Commands.MvxAsyncCommand(AcceptChallenge);
/// <summary>
/// Acts only when there is no participation yet. A failed accept shows an error and leaves
/// IsParticipating false. A successful one logs whether the user arrived from a share, switches the
/// button to its accepted state and reloads progress.
/// </summary>
async Task AcceptChallenge(){if(Participation==null)
{var serviceResult=ChallengeService.Accept(Challenge);if(serviceResult.Failure){await ShowAcknowledgement("Error","Failed to accept Challenge.",default);return;}
LoggingService.LogChallengeAccepted(Challenge.Id,Challenge.Name,_fromShare);IsParticipating=true;await UpdateProgress();}}
public override void ViewAppeared(){base.ViewAppeared();UpdateProgress().Ignore();}
/// <summary>
/// Does nothing while Challenge is unset. The share screen is awaited, so the share is logged after
/// that screen returns. The friend callback logs an event and sends the picked friends to the API.
/// Any exception is logged with the challenge id rather than rethrown.
/// </summary>
protected async Task Share()
{if(Challenge!=null)
{try{string deepLink=string.Format("http://{0}/challenge/{1}",_appConfig.ShareAppDomain,Challenge.Id);string title=string.Concat(this.GetUserDisplayName()," has challenged you on ANGLR!");string description=this.GetUserDisplayName()+" has invited you to take on the "+Challenge.Name+". Do you accept? "+deepLink;var shareParams=new ShareParams(title,description,deepLink,async friends=>{LoggingService.LogEvent("SharedChallengeToFriends");return await ApiService.ShareChallengeToFriends(Challenge.Id,friends);});await ShowViewModelAsync<ShareViewModel,ShareParams>(shareParams);LoggingService.LogChallengeShared(Challenge);}
catch(Exception ex)
{LoggingService.LogException(ex,$"Failed to share challenge with id {Challenge?.Id}");}}}
/// <summary>
/// Replacing the collection notifies both count bindings. Adding items to the existing collection
/// raises only that collection's own change events.
/// </summary>
public MvvmCross.ViewModels.MvxObservableCollection<FriendProgressListItemViewModel>FriendProgress{get=>_friendProgress;set{SetProperty(ref _friendProgress,value);RaisePropertyChanged(nameof(HasSomeFriendProgress));RaisePropertyChanged(nameof(NumberOfFriendsProgress));}}}}
