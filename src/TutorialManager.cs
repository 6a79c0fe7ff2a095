using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialManager : SingletoneBase<TutorialManager> {

    public bool isOnTutorial;

    [Header("Tutorial Steps")]
    public List<TutorialStep> tutorialSteps = new List<TutorialStep>();

    [Header("UI")]
    public GameObject tutorialOverlay;
    public RectTransform highlightCircle;
    public RectTransform infoPanel;

    public Image dimmedBackground;

    [Header("SettingMask")]
    public Color dimColor = new Color(0, 0, 0, 0.9f);
    public float animationSpeed = 5f;
    
    // 진행 상태
    public int currentStepIndex = -1;

    public TMPro.TMP_Text descriptionText;

    public Canvas MainCanvas;

    public GameObject OkImage;

    public GameObject currentTargetImage;   // 현재 강조하고 있는 이미지.
    public bool isAnimating;

    public TutorialStepEventListener eventListener;

    public bool isPauseFromTutorial;
   
    public override void Init()
    {
        base.Init();
    }

    public override void LoadData()
    {
        base.LoadData();


        // 실행 전 세팅
        tutorialOverlay.SetActive(false); 
        highlightCircle.gameObject.SetActive(false);
        // 이벤트 리스텨 생성
        eventListener = gameObject.AddComponent<TutorialStepEventListener>();
    }

    // 튜토리얼 시작 함수
    public void StartTutorial() {

        // isOnTutorial must be set before calling this, otherwise nothing starts.
        if (!isOnTutorial)
            return;

        if (tutorialSteps.Count == 0) return;

        // Starting at -1 lets the increment in ShowNextStep land on step 0.
        currentStepIndex = -1;
        ShowNextStep();
    }

    // 다음 단계 표시 함수
    public void ShowNextStep() {
        // Unsubscribe from the previous target before the index moves, so its input can no longer
        // complete the new step.
        if (currentTargetImage != null) {
            eventListener.UnsubscribeFromImage(currentTargetImage); // 이전 이미지 구독을 취소
        }

        currentStepIndex++;

        // 주어진 단계가 완료
        if (currentStepIndex >= tutorialSteps.Count) {
            EndTutorial();
            return;
        }

        TutorialStep step = tutorialSteps[currentStepIndex];
        if (step.targetImage == null) {
            Debug.LogError("Target image is null in step: " + step.stepName);
            // The index is already advanced, so a step with no target is skipped, and the
            // recursion keeps going until a valid step is found or the list ends.
            ShowNextStep();
            return;
        }
        // Subscription happens only for steps that have a target, so skipped steps never report
        // completion.
        step.OnStepCompleted += OnStepCompleted;

        // UI 표시
        tutorialOverlay.SetActive(true);
        highlightCircle.gameObject.SetActive(true);

        // 설명 업데이트
        descriptionText.text = step.description;

        // 배경 dimming 결정
        dimmedBackground.enabled = step.isBlackbackgroundOpen;

        // 디밍 색상 설정
        dimmedBackground.color = dimColor;

        // 확인 버튼 
        OkImage.SetActive(step.isRenderToOkButton);                 // 지정된 경우 ok버튼고 대상으로 고려됨. 
        // When the OK button is the target, it receives the completion event, but the highlight is
        // still placed on step.targetImage.
        if (step.isRenderToOkButton){
            currentTargetImage = OkImage;
        }
        else{
            currentTargetImage = step.targetImage;
        }
        // 새로운 이미지에 이벤트 스크립트 연결
        eventListener.SubscribeToImage(currentTargetImage, step, step.typeEvent);

        // 강조 하이라이트 표시
        ShowHighlight(step);

        // Pause check
        if (step.isPause) {
            isPauseFromTutorial = true;
        }
    }

    // 강조 표시 함수
    private void ShowHighlight(TutorialStep step) {

        isAnimating = true;

        print(step.stepName);
        RectTransform imageRect = step.targetImage.GetComponent<RectTransform>();         // step에서 타겟하는 UI를 가져옴.
        Vector2 screenPos = GetScreenPosition(imageRect);                               // UI를 상대 스크린(픽셀)으로 가져옴. 
        highlightCircle.GetComponent<Image>().sprite = step.MaskImage;              // 어떤 원으로 표시할지 연결

        // 원 위치 지정은 step에서 TargetImage.
        highlightCircle.position = step.targetImage.GetComponent<RectTransform>().position;
        // This sets a local position under infoPanel's parent, not an offset from the highlighted
        // target.
        infoPanel.localPosition = step.highlightOffset;                     // step에서 제시하는 offeset

        highlightCircle.sizeDelta = new Vector2(step.highlightScale.x, step.highlightScale.y);
        
        if (step.closeObject != null) {
            step.closeObject.SetActive(false);
        }
        // 애니메이션 
        StartCoroutine(AnimateHighlight());
    }

    private IEnumerator AnimateHighlight() {
        // 펄스 효과 애니메이션
        highlightCircle.localScale = Vector3.zero;
        float timer = 0;
        while (timer < 1f) {
            // The step is a fixed 1/60 per frame and ignores real frame time, so the length is
            // counted in frames. With animationSpeed 5, each frame adds 5/60 and the scale reaches
            // full after 12 frames.
            timer += animationSpeed * 1f / 60f;
            highlightCircle.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, timer);
            yield return null;
        }
        highlightCircle.localScale = Vector3.one;
        isAnimating = false;
    }

    // UI 스크린 위치 얻기
    private Vector2 GetScreenPosition(RectTransform rectTransform) {
        if (MainCanvas == null) {
            return Vector2.zero;
        }
        // A null worldCamera, as with an overlay canvas, maps world positions directly to screen
        // pixels.
        Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(MainCanvas.worldCamera, rectTransform.position);
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
        tutorialOverlay.GetComponent<RectTransform>(),
        screenPoint,
        MainCanvas.worldCamera,
        out localPoint
        );
        return localPoint;
    }

    // 단계 완료 처리 함수
    private void OnStepCompleted(TutorialStep completedStep) {

        // 지금 실행 중인게 애니메이션이 아니고, 실행 중인 스텝과 실행을 완료한 스텝이 같다면 넘어감;
        if (!isAnimating && completedStep == tutorialSteps[currentStepIndex]) {
            // Detach before moving on so that a step object listed twice does not advance the
            // guide twice from one event.
            completedStep.OnStepCompleted -= OnStepCompleted; // 이벤트 구독 해제
            if (completedStep.isPause) {
                // Among the steps, only one that set the pause flag clears it; the end clears it too.
                isPauseFromTutorial = false;
            }
            ShowNextStep();
        }
    }

    // 튜토리얼 종료 처리 함수
    private void EndTutorial() {
        tutorialOverlay.SetActive(false);
        highlightCircle.gameObject.SetActive(false);
        isPauseFromTutorial = false;

        if (currentTargetImage != null) {
            eventListener.UnsubscribeFromImage(currentTargetImage); // 마지막 타겟 이미지 구독을 취소
        }

        Debug.Log("Tutorial completed!");
    }

    // 튜토리얼 스킵 처리 함수
    public void SkipTutorial() {
        EndTutorial();
    }
}
